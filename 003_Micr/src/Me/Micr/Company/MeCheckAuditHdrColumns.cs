using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Me.Micr.Company
{
    /// <summary>
    /// The columns that MeCheckAuditHdr and MeCheckAuditHdrHist share, with their mapping. Not an
    /// entity and in no DbSet: Entity Framework maps these properties into the table of each class
    /// that derives from it.
    /// </summary>
    public abstract class MeCheckAuditHdrColumns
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
        [Column("PMNTNMBR", TypeName = "char", Order = 5)]
        [MaxLength(21)]
        public string PaymentNumber { get; set; }

        [Column("CHECKID", TypeName = "int")]
        public int CheckId { get; set; }

        [Column("CHEKNMBR", TypeName = "char")]
        [MaxLength(21)]
        public string CheckNumber { get; set; }

        [Column("DOCNUMBR", TypeName = "char")]
        [MaxLength(21)]
        public string DocumentNumber { get; set; }

        [Column("DOCDATE", TypeName = "datetime")]
        public DateTime DocumentDate { get; set; }

        [Column("VENDORID", TypeName = "char")]
        [MaxLength(15)]
        public string VendorId { get; set; }

        [Column("CHEKAMNT", TypeName = "numeric")]
        public decimal CheckAmount { get; set; }

        [Column("CURNCYID", TypeName = "char")]
        [MaxLength(15)]
        public string CurrencyId { get; set; }

        [Column("CURRNIDX", TypeName = "smallint")]
        public short CurrencyIndex { get; set; }

        [Column("MEREFUNDCHECK", TypeName = "bit")]
        public bool MeRefundCheck { get; set; }

        /// <summary>
        /// 1 for a voided payment, else 0: a number rather than a flag so that history queries can
        /// SUM it.
        /// </summary>
        [Column("ME_Voided", TypeName = "smallint")]
        public short MeVoided { get; set; }

        [Column("MESEQNUMBR", TypeName = "int")]
        public int MeSeqNumber { get; set; }
    }
}
