using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Me.Micr.Company
{
    /// <summary>
    /// Company-side cache of uploaded stub files. One stub file name can have several uploads; the
    /// key is the attachment id together with the file name, the pair by which a cached upload is
    /// looked up.
    /// </summary>
    [Table("ME240469")]
    public class MeStubFileCache
    {
        [Key]
        [Column("Attachment_ID", TypeName = "char", Order = 0)]
        [MaxLength(37)]
        public string AttachmentId { get; set; }

        [Key]
        [Column("MECHECKSTBFILE", TypeName = "char", Order = 1)]
        [MaxLength(255)]
        public string MeCheckStbFile { get; set; }

        [Column("MECHECKSTBVER", TypeName = "smallint")]
        public short MeCheckStbVersion { get; set; }

        /// <summary>
        /// Modification time kept as text. Newest-first ordering compares it as a string, so it only
        /// sorts correctly in a year-first format.
        /// </summary>
        [Column("MEDATEMODIFIED", TypeName = "char")]
        [MaxLength(31)]
        public string MeDateModifiedString { get; set; }
    }
}
