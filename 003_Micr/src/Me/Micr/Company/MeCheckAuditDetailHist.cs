using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Me.Micr.Company
{
    /// <summary>
    /// History twin of MeCheckAuditDetail.
    /// </summary>
    [Table("ME240465")]
    public class MeCheckAuditDetailHist : MeCheckAuditDetailColumns
    {
        [Key]
        [Column("INDXLONG", TypeName = "int", Order = 4)]
        public int IndexLong { get; set; }

        /// <summary>
        /// Copies the shared columns into a new history row. IndexLong is left to the caller. Null
        /// converts to null.
        /// </summary>
        public static explicit operator MeCheckAuditDetailHist(MeCheckAuditDetail item)
        {
            return SharedColumns.Copy<MeCheckAuditDetail, MeCheckAuditDetailHist>(item);
        }

        /// <summary>
        /// Copies the shared columns into a new pending row; the history-only ones are dropped. Null
        /// converts to null.
        /// </summary>
        public static explicit operator MeCheckAuditDetail(MeCheckAuditDetailHist item)
        {
            return SharedColumns.Copy<MeCheckAuditDetailHist, MeCheckAuditDetail>(item);
        }
    }
}
