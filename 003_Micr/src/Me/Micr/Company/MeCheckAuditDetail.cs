using System.ComponentModel.DataAnnotations.Schema;

namespace Me.Micr.Company
{
    /// <summary>
    /// Pending payment field of an audit log, keyed within the log by check number (DocumentNumber)
    /// and SequenceNumber, which restarts at 1 for each payment and sets its print order. The check
    /// number rather than CheckId is in the key because MoveLogToBatch moves a payment's rows into
    /// a batch whose own payments may already use the same CheckId. Text columns are varchar, as in
    /// MeCheckAuditGenInfo.
    /// </summary>
    [Table("ME240464")]
    public class MeCheckAuditDetail : MeCheckAuditDetailColumns
    {
    }
}
