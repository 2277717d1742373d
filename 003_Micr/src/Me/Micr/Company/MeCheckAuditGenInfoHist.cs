using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Me.Micr.Company
{
    /// <summary>
    /// History twin of MeCheckAuditGenInfo.
    /// </summary>
    [Table("ME240463")]
    public class MeCheckAuditGenInfoHist
    {
        [Key]
        [Column("Queue_ID", TypeName = "smallint", Order = 0)]
        public QueueType QueueId { get; set; }

        [Key]
        [Column("CHEKBKID", TypeName = "char", Order = 1)]
        [MaxLength(15)]
        public string CheckbookId { get; set; }

        [Key]
        [Column("BACHNUMB", TypeName = "char", Order = 2)]
        [MaxLength(15)]
        public string BatchNumber { get; set; }

        [Key]
        [Column("USERID", TypeName = "char", Order = 3)]
        [MaxLength(15)]
        public string UserId { get; set; }

        [Key]
        [Column("INDXLONG", TypeName = "int", Order = 4)]
        public int IndexLong { get; set; }

        [Key]
        [Column("SEQNUMBR", TypeName = "int", Order = 5)]
        public int SequenceNumber { get; set; }

        [Column("CATEGORY", TypeName = "varchar")]
        [MaxLength(255)]
        public string CategoryName { get; set; }

        [Column("MEFIELDNAME", TypeName = "varchar")]
        [MaxLength(255)]
        public string MeFieldName { get; set; }

        [Column("FIELDVALUE", TypeName = "varchar")]
        [MaxLength]
        public string FieldValue { get; set; }

        [Column("DATE1", TypeName = "datetime")]
        public DateTime Date { get; set; }

        [Column("MESEQNUMBR", TypeName = "int")]
        public int MeSeqNumber { get; set; }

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
        public static explicit operator MeCheckAuditGenInfoHist(MeCheckAuditGenInfo item)
        {
            if (item == null)
                return null;

            return new MeCheckAuditGenInfoHist
            {
                QueueId = item.QueueId,
                CheckbookId = item.CheckbookId,
                BatchNumber = item.BatchNumber,
                UserId = item.UserId,
                SequenceNumber = item.SequenceNumber,
                CategoryName = item.CategoryName,
                MeFieldName = item.MeFieldName,
                FieldValue = item.FieldValue,
                Date = item.Date,
                MeSeqNumber = item.MeSeqNumber
            };
        }

        /// <summary>
        /// Copies the shared columns into a new pending row; the history-only ones are dropped. Null
        /// converts to null.
        /// </summary>
        public static explicit operator MeCheckAuditGenInfo(MeCheckAuditGenInfoHist item)
        {
            if (item == null)
                return null;

            return new MeCheckAuditGenInfo
            {
                QueueId = item.QueueId,
                CheckbookId = item.CheckbookId,
                BatchNumber = item.BatchNumber,
                UserId = item.UserId,
                SequenceNumber = item.SequenceNumber,
                CategoryName = item.CategoryName,
                MeFieldName = item.MeFieldName,
                FieldValue = item.FieldValue,
                Date = item.Date,
                MeSeqNumber = item.MeSeqNumber
            };
        }
    }
}
