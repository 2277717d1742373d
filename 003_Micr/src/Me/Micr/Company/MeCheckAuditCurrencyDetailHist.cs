using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Me.Micr.Company
{
    /// <summary>
    /// History twin of MeCheckAuditCurrencyDetail.
    /// </summary>
    [Table("ME240467")]
    public class MeCheckAuditCurrencyDetailHist : MeCheckAuditCurrencyDetailColumns
    {
        [Key]
        [Column("INDXLONG", TypeName = "int", Order = 4)]
        public int IndexLong { get; set; }

        /// <summary>
        /// Copies the shared columns into a new history row. IndexLong is left to the caller. Null
        /// converts to null.
        /// </summary>
        public static explicit operator MeCheckAuditCurrencyDetailHist(MeCheckAuditCurrencyDetail item)
        {
            return SharedColumns.Copy<MeCheckAuditCurrencyDetail, MeCheckAuditCurrencyDetailHist>(item);
        }
    }
}
