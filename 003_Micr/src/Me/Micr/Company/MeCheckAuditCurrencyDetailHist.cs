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
        /// Assigned by the database on insert and never sent by Entity Framework. It orders history
        /// rows by insertion; it is not part of the key.
        /// </summary>
        [Column("DEX_ROW_ID", TypeName = "int")]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int DexRowID { get; private set; }

        /// <summary>
        /// Copies the shared columns into a new history row. IndexLong is left to the caller and
        /// DexRowID to the database. Null converts to null.
        /// </summary>
        public static explicit operator MeCheckAuditCurrencyDetailHist(MeCheckAuditCurrencyDetail item)
        {
            return SharedColumns.Copy<MeCheckAuditCurrencyDetail, MeCheckAuditCurrencyDetailHist>(item);
        }

        /// <summary>
        /// Copies the shared columns into a new pending row; the history-only ones are dropped. Null
        /// converts to null.
        /// </summary>
        public static explicit operator MeCheckAuditCurrencyDetail(MeCheckAuditCurrencyDetailHist item)
        {
            return SharedColumns.Copy<MeCheckAuditCurrencyDetailHist, MeCheckAuditCurrencyDetail>(item);
        }
    }
}
