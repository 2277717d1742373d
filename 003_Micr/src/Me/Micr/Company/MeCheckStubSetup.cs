using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Me.Micr.Company
{
    /// <summary>
    /// The stub files a checkbook prints with, one row per checkbook and series (for example "PUR"
    /// for payables). A blank file name means that kind of stub is not set up.
    /// </summary>
    [Table("ME240468")]
    public class MeCheckStubSetup
    {
        [Key]
        [Column("CHEKBKID", TypeName = "char", Order = 0)]
        [MaxLength(15)]
        public string CheckbookId { get; set; }

        [Key]
        [Column("MECHKBKSERIES", TypeName = "char", Order = 1)]
        [MaxLength(15)]
        public string MeCheckbookSeries { get; set; }

        [Column("MECHECKSTBFILE", TypeName = "char")]
        [MaxLength(255)]
        public string MeCheckStbFile { get; set; }

        [Column("MEOVERFLOWSTBFILE", TypeName = "char")]
        [MaxLength(255)]
        public string MeOverflowStbFile { get; set; }

        [Column("MECHECKCOPYSTB", TypeName = "char")]
        [MaxLength(255)]
        public string MeCheckCopyStb { get; set; }

        [Column("MEOVERFLOWCOPYSTB", TypeName = "char")]
        [MaxLength(255)]
        public string MeOverflowCopyStb { get; set; }

        [Column("MEREFUNDSTBFILE", TypeName = "char")]
        [MaxLength(255)]
        public string MeRefundChecksStbFile { get; set; }

        [Column("MEREFUNDOVFSTBFILE", TypeName = "char")]
        [MaxLength(255)]
        public string MeRefundChecksOverflowStbFile { get; set; }

        /// <summary>
        /// The word printed across archived PDF copies, such as "NON-NEGOTIABLE".
        /// </summary>
        [Column("MENONNEGWORD", TypeName = "char")]
        [MaxLength(31)]
        public string MeNonNegotiableWord { get; set; }
    }
}
