using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Me.Micr.Company
{
    /// <summary>
    /// History twin of MeCheckAuditDetail.
    /// </summary>
    [Table("ME240465")]
    public class MeCheckAuditDetailHist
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
        [Column("DOCNUMBR", TypeName = "char", Order = 5)]
        [MaxLength(21)]
        public string DocumentNumber { get; set; }

        [Key]
        [Column("SEQNUMBR", TypeName = "int", Order = 6)]
        public int SequenceNumber { get; set; }

        [Column("CHECKID", TypeName = "int")]
        public int CheckId { get; set; }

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
        public static explicit operator MeCheckAuditDetailHist(MeCheckAuditDetail item)
        {
            if (item == null)
                return null;

            return new MeCheckAuditDetailHist
            {
                QueueId = item.QueueId,
                CheckbookId = item.CheckbookId,
                BatchNumber = item.BatchNumber,
                UserId = item.UserId,
                DocumentNumber = item.DocumentNumber,
                SequenceNumber = item.SequenceNumber,
                CheckId = item.CheckId,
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
        public static explicit operator MeCheckAuditDetail(MeCheckAuditDetailHist item)
        {
            if (item == null)
                return null;

            return new MeCheckAuditDetail
            {
                QueueId = item.QueueId,
                CheckbookId = item.CheckbookId,
                BatchNumber = item.BatchNumber,
                UserId = item.UserId,
                DocumentNumber = item.DocumentNumber,
                SequenceNumber = item.SequenceNumber,
                CheckId = item.CheckId,
                CategoryName = item.CategoryName,
                MeFieldName = item.MeFieldName,
                FieldValue = item.FieldValue,
                Date = item.Date,
                MeSeqNumber = item.MeSeqNumber
            };
        }
    }
}
