using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Me.Micr.Company;

namespace Me.Micr.System
{
    /// <summary>
    /// A stub file uploaded to the system-wide attachment list. Entries carry no version; the
    /// company stub cache is consulted first.
    /// </summary>
    [Table("ME240472")]
    public class MeAttachment
    {
        [Key]
        [Column("Attachment_ID", TypeName = "char")]
        [MaxLength(37)]
        public string AttachmentId { get; set; }

        [Column("MECHECKSTBFILE", TypeName = "char")]
        [MaxLength(255)]
        public string MeCheckStbFile { get; set; }

        [Column("Type_ID", TypeName = "smallint")]
        public AttachmentType TypeId { get; set; }
    }
}
