using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Me.Micr.Company
{
    /// <summary>
    /// The approvers recorded for a batch by the approval workflow, one row per batch source and
    /// batch number.
    /// </summary>
    [Table("ME240471")]
    public class MeBatchApprovalWf
    {
        [Key]
        [Column("BCHSOURC", TypeName = "char", Order = 0)]
        [MaxLength(15)]
        public string BatchSource { get; set; }

        [Key]
        [Column("BACHNUMB", TypeName = "char", Order = 1)]
        [MaxLength(15)]
        public string BatchNumber { get; set; }

        [Column("MEUSERID1", TypeName = "char")]
        [MaxLength(15)]
        public string MeUserId1 { get; set; }

        [Column("MEUSERID2", TypeName = "char")]
        [MaxLength(15)]
        public string MeUserId2 { get; set; }
    }
}
