using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Me.Micr.System
{
    /// <summary>
    /// The approval e-mail one user sends another, one row per sender and recipient. The body is
    /// HTML.
    /// </summary>
    [Table("ME240473")]
    public class MePowerApprovalEmail
    {
        [Key]
        [Column("USERID", TypeName = "char", Order = 0)]
        [MaxLength(15)]
        public string UserId { get; set; }

        [Key]
        [Column("EMAILRECIPIENT", TypeName = "char", Order = 1)]
        [MaxLength(15)]
        public string EmailRecipient { get; set; }

        [Column("EMAILBODY", TypeName = "text")]
        public string EmailBody { get; set; }
    }
}
