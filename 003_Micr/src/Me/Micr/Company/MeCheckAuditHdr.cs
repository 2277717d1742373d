using System.ComponentModel.DataAnnotations.Schema;

namespace Me.Micr.Company
{
    /// <summary>
    /// Pending payment header of an audit log, one per payment, keyed within the log by payment
    /// number. CheckId numbers the payments of one load 1, 2, 3 and ties a header to its field and
    /// currency rows in memory.
    /// </summary>
    [Table("ME240460")]
    public class MeCheckAuditHdr : MeCheckAuditHdrColumns
    {
    }
}
