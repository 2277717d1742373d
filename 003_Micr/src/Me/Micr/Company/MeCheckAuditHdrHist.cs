using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Me.Micr.Company
{
    /// <summary>
    /// History twin of MeCheckAuditHdr. A payment archived again as a reprint carries CheckAmount
    /// 0, so sums over the history count it once.
    /// </summary>
    [Table("ME240461")]
    public class MeCheckAuditHdrHist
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
        public static explicit operator MeCheckAuditHdrHist(MeCheckAuditHdr item)
        {
            if (item == null)
                return null;

            return new MeCheckAuditHdrHist
            {
                QueueId = item.QueueId,
                CheckbookId = item.CheckbookId,
                BatchNumber = item.BatchNumber,
                UserId = item.UserId,
                PaymentNumber = item.PaymentNumber,
                CheckId = item.CheckId,
                CheckNumber = item.CheckNumber,
                DocumentNumber = item.DocumentNumber,
                DocumentDate = item.DocumentDate,
                VendorId = item.VendorId,
                CheckAmount = item.CheckAmount,
                CurrencyId = item.CurrencyId,
                CurrencyIndex = item.CurrencyIndex,
                MeRefundCheck = item.MeRefundCheck,
                MeVoided = item.MeVoided,
                MeSeqNumber = item.MeSeqNumber
            };
        }

        /// <summary>
        /// Copies the shared columns into a new pending row; the history-only ones are dropped. Null
        /// converts to null.
        /// </summary>
        public static explicit operator MeCheckAuditHdr(MeCheckAuditHdrHist item)
        {
            if (item == null)
                return null;

            return new MeCheckAuditHdr
            {
                QueueId = item.QueueId,
                CheckbookId = item.CheckbookId,
                BatchNumber = item.BatchNumber,
                UserId = item.UserId,
                PaymentNumber = item.PaymentNumber,
                CheckId = item.CheckId,
                CheckNumber = item.CheckNumber,
                DocumentNumber = item.DocumentNumber,
                DocumentDate = item.DocumentDate,
                VendorId = item.VendorId,
                CheckAmount = item.CheckAmount,
                CurrencyId = item.CurrencyId,
                CurrencyIndex = item.CurrencyIndex,
                MeRefundCheck = item.MeRefundCheck,
                MeVoided = item.MeVoided,
                MeSeqNumber = item.MeSeqNumber
            };
        }
    }
}
