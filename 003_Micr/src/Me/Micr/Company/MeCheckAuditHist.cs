using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Me.Micr.Company
{
    /// <summary>
    /// History twin of MeCheckAudit. IndexLong tells apart successive archives of one log, and the
    /// header history joins to this table on all five key columns.
    /// </summary>
    [Table("ME240459")]
    public class MeCheckAuditHist : MeCheckAuditColumns
    {
        [Key]
        [Column("INDXLONG", TypeName = "int", Order = 4)]
        public int IndexLong { get; set; }

        [Column("POSTEDDT", TypeName = "datetime")]
        public DateTime PostedDate { get; set; }

        [Column("PTDUSRID", TypeName = "char")]
        [MaxLength(15)]
        public string PostedUserId { get; set; }

        /// <summary>
        /// Assigned by the database on insert and never sent by Entity Framework. It orders history
        /// rows by insertion; it is not part of the key.
        /// </summary>
        [Column("DEX_ROW_ID", TypeName = "int")]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int DexRowID { get; private set; }

        /// <summary>
        /// Copies the shared columns into a new history row. IndexLong, PostedDate and PostedUserId
        /// are left to the caller and DexRowID to the database. Null converts to null.
        /// </summary>
        public static explicit operator MeCheckAuditHist(MeCheckAudit item)
        {
            return SharedColumns.Copy<MeCheckAudit, MeCheckAuditHist>(item);
        }

        /// <summary>
        /// Copies the shared columns into a new pending row; the history-only ones are dropped. Null
        /// converts to null.
        /// </summary>
        public static explicit operator MeCheckAudit(MeCheckAuditHist item)
        {
            return SharedColumns.Copy<MeCheckAuditHist, MeCheckAudit>(item);
        }
    }
}
