using System.ComponentModel.DataAnnotations.Schema;

namespace Me.Micr.Company
{
    /// <summary>
    /// Pending batch field of an audit log, such as bank name or company address, keyed within the
    /// log by SequenceNumber, which also sets the print order. Category, field name and value are
    /// varchar rather than char, so values read back compare exactly: a space-padded USINGDATEFIELD
    /// marker would no longer be recognised.
    /// </summary>
    [Table("ME240462")]
    public class MeCheckAuditGenInfo : MeCheckAuditGenInfoColumns
    {
    }
}
