/*
 * Holds the column mapping that the pending payment field table and its history twin share, so a
 * field row converts between them by property copy without renaming.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Me.Micr.Company
{
    /// <summary>
    /// The columns that MeCheckAuditDetail and MeCheckAuditDetailHist share, with their mapping.
    /// Not an entity and in no DbSet: Entity Framework maps these properties into the table of each
    /// class that derives from it.
    /// </summary>
    public abstract class MeCheckAuditDetailColumns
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

        /// <summary>
        /// Order jumps from 3 to 5 because the history twin puts IndexLong at 4; the pending table
        /// keys on the six columns without it.
        /// </summary>
        [Key]
        [Column("DOCNUMBR", TypeName = "char", Order = 5)]
        [MaxLength(21)]
        public string DocumentNumber { get; set; }

        /// <summary>
        /// Together with DocumentNumber this gives one row per field of a payment, so the second
        /// field of check 1001 carries 1001 and 2.
        /// </summary>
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

        /// <summary>
        /// MaxLength with no length maps to varchar(max), so a field value has no fixed limit,
        /// unlike the category and field name at 255.
        /// </summary>
        [Column("FIELDVALUE", TypeName = "varchar")]
        [MaxLength]
        public string FieldValue { get; set; }

        [Column("DATE1", TypeName = "datetime")]
        public DateTime Date { get; set; }

        [Column("MESEQNUMBR", TypeName = "int")]
        public int MeSeqNumber { get; set; }
    }
}
