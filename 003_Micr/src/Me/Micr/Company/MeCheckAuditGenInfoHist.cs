using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Me.Micr.Company
{
    /// <summary>
    /// History twin of MeCheckAuditGenInfo.
    /// </summary>
    [Table("ME240463")]
    public class MeCheckAuditGenInfoHist : MeCheckAuditGenInfoColumns
    {
        [Key]
        [Column("INDXLONG", TypeName = "int", Order = 4)]
        public int IndexLong { get; set; }

        /// <summary>
        /// Copies the shared columns into a new history row. IndexLong is left to the caller. Null
        /// converts to null.
        /// </summary>
        public static explicit operator MeCheckAuditGenInfoHist(MeCheckAuditGenInfo item)
        {
            return SharedColumns.Copy<MeCheckAuditGenInfo, MeCheckAuditGenInfoHist>(item);
        }

        /// <summary>
        /// Copies the shared columns into a new pending row; the history-only ones are dropped. Null
        /// converts to null.
        /// </summary>
        public static explicit operator MeCheckAuditGenInfo(MeCheckAuditGenInfoHist item)
        {
            return SharedColumns.Copy<MeCheckAuditGenInfoHist, MeCheckAuditGenInfo>(item);
        }
    }
}
