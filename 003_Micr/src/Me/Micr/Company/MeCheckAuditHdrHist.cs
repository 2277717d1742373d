using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Me.Micr.Company
{
    /// <summary>
    /// History twin of MeCheckAuditHdr. A payment archived again as a reprint carries CheckAmount
    /// 0, so sums over the history count it once.
    /// </summary>
    [Table("ME240461")]
    public class MeCheckAuditHdrHist : MeCheckAuditHdrColumns
    {
        [Key]
        [Column("INDXLONG", TypeName = "int", Order = 4)]
        public int IndexLong { get; set; }

        /// <summary>
        /// Copies the shared columns into a new history row. IndexLong is left to the caller. Null
        /// converts to null.
        /// </summary>
        public static explicit operator MeCheckAuditHdrHist(MeCheckAuditHdr item)
        {
            return SharedColumns.Copy<MeCheckAuditHdr, MeCheckAuditHdrHist>(item);
        }

        /// <summary>
        /// Copies the shared columns into a new pending row; the history-only ones are dropped. Null
        /// converts to null.
        /// </summary>
        public static explicit operator MeCheckAuditHdr(MeCheckAuditHdrHist item)
        {
            return SharedColumns.Copy<MeCheckAuditHdrHist, MeCheckAuditHdr>(item);
        }
    }
}
