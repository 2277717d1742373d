using System;
using System.ComponentModel.DataAnnotations;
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
    public class MeCheckAuditGenInfo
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
        [Column("SEQNUMBR", TypeName = "int", Order = 4)]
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
    }
}
