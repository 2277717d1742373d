using System.ComponentModel.DataAnnotations.Schema;

namespace Me.Micr.Company
{
    /// <summary>
    /// Pending currency format of one payment in an audit log, keyed within the log by check
    /// number. SequenceNumber holds the payment's CheckId.
    /// </summary>
    [Table("ME240466")]
    public class MeCheckAuditCurrencyDetail : MeCheckAuditCurrencyDetailColumns
    {
    }
}
