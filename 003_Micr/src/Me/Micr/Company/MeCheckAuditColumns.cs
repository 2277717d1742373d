/*
 * Declares once the column mapping shared by the pending check audit record and its history twin,
 * so both tables keep the same names, types and lengths. Each derived class adds only its own
 * members: MeCheckAudit a slot swapper, and MeCheckAuditHist the archive index, posting columns
 * and the explicit conversions that copy these shared properties across.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Me.Micr.Company
{
    /// <summary>
    /// The columns that MeCheckAudit and MeCheckAuditHist share, with their mapping. Not an entity
    /// and in no DbSet: Entity Framework maps these properties into the table of each class that
    /// derives from it.
    /// </summary>
    public abstract class MeCheckAuditColumns
    {
        /// <summary>
        /// The first four key columns name one audit log. Every table of the log starts its key
        /// with them, in this order, except the pending record itself: CompanyModel keys
        /// MeCheckAudit without CHEKBKID, which MoveLogToBatch changes.
        /// </summary>
        [Key]
        [Column("Queue_ID", TypeName = "smallint", Order = 0)]
        public QueueType QueueId { get; set; }

        /// <summary>
        /// Orders 0 to 3 here, with IndexLong at 4 in the history twin, set the history key's
        /// column order, and Find as MergeItems calls it expects key values in that same order.
        /// </summary>
        [Key]
        [Column("CHEKBKID", TypeName = "char", Order = 1)]
        [MaxLength(15)]
        public string CheckbookId { get; set; }

        /// <summary>
        /// Char columns come back space-padded to their length, so a batch number read back does
        /// not equal the unpadded string it was saved from.
        /// </summary>
        [Key]
        [Column("BACHNUMB", TypeName = "char", Order = 2)]
        [MaxLength(15)]
        public string BatchNumber { get; set; }

        [Key]
        [Column("USERID", TypeName = "char", Order = 3)]
        [MaxLength(15)]
        public string UserId { get; set; }

        [Column("PMNTNMBR", TypeName = "char")]
        [MaxLength(21)]
        public string PaymentNumber { get; set; }

        [Column("DOCNUMBR", TypeName = "char")]
        [MaxLength(21)]
        public string DocumentNumber { get; set; }

        [Column("MEORIGBACHNUMB", TypeName = "char")]
        [MaxLength(15)]
        public string MeOrigBatchNumber { get; set; }

        [Column("MEBACHCHEKBKID", TypeName = "char")]
        [MaxLength(15)]
        public string MeBatchCheckbookId { get; set; }

        /// <summary>
        /// Mapped from smallint to short, so the count ranges from -32768 to 32767.
        /// </summary>
        [Column("CHKCOUNT", TypeName = "smallint")]
        public short CheckCount { get; set; }

        /// <summary>
        /// No precision is given here because OnModelCreating gives every decimal numeric(19,5), so
        /// an amount such as 1234.56789 keeps all five places.
        /// </summary>
        [Column("CHEKAMNT", TypeName = "numeric")]
        public decimal CheckAmount { get; set; }

        /// <summary>
        /// A non-nullable DateTime left at its default of year 1 falls below the SQL Server
        /// datetime range, which starts in 1753, so this, BatchDate and Time must be set before
        /// SaveChanges.
        /// </summary>
        [Column("CREATDDT", TypeName = "datetime")]
        public DateTime CreatedDate { get; set; }

        [Column("CRUSRID", TypeName = "char")]
        [MaxLength(15)]
        public string CreatedUserId { get; set; }

        [Column("MEPATH", TypeName = "char")]
        [MaxLength(255)]
        public string MePath { get; set; }

        [Column("MECHECKSTBFILE", TypeName = "char")]
        [MaxLength(255)]
        public string MeCheckStbFile { get; set; }

        /// <summary>
        /// There are six file and version pairs, one per stub kind; the attachment slots below
        /// cover the same six kinds but put copy before refund.
        /// </summary>
        [Column("MECHECKSTBVER", TypeName = "smallint")]
        public short MeCheckStbVersion { get; set; }

        [Column("MEOVERFLOWSTBFILE", TypeName = "char")]
        [MaxLength(255)]
        public string MeOverflowStbFile { get; set; }

        [Column("MEOVERFLOWSTBVER", TypeName = "smallint")]
        public short MeOverflowStbVersion { get; set; }

        [Column("MEREFUNDSTBFILE", TypeName = "char")]
        [MaxLength(255)]
        public string MeRefundChecksStbFile { get; set; }

        [Column("MEREFUNDSTBVER", TypeName = "smallint")]
        public short MeRefundChecksStbVersion { get; set; }

        [Column("MEREFUNDOVFSTBFILE", TypeName = "char")]
        [MaxLength(255)]
        public string MeRefundChecksOverflowStbFile { get; set; }

        [Column("MEREFUNDOVFSTBVER", TypeName = "smallint")]
        public short MeRefundChecksOverflowStbVersion { get; set; }

        [Column("MECOPYSTBFILE", TypeName = "char")]
        [MaxLength(255)]
        public string MeCopyStbFile { get; set; }

        [Column("MECOPYSTBVER", TypeName = "smallint")]
        public short MeCopyStbVersion { get; set; }

        [Column("MECOPYOVFSTBFILE", TypeName = "char")]
        [MaxLength(255)]
        public string MeCopyOverflowStbFile { get; set; }

        [Column("MECOPYOVFSTBVER", TypeName = "smallint")]
        public short MeCopyOverflowStbVersion { get; set; }

        [Column("BACHDATE", TypeName = "datetime")]
        public DateTime BatchDate { get; set; }

        [Column("TIME1", TypeName = "datetime")]
        public DateTime Time { get; set; }

        /// <summary>
        /// These approver user ids sit in the same MEUSERID1 and MEUSERID2 columns that
        /// MeBatchApprovalWf uses for a batch.
        /// </summary>
        [Column("MEUSERID1", TypeName = "char")]
        [MaxLength(15)]
        public string MeUserId1 { get; set; }

        [Column("MEUSERID2", TypeName = "char")]
        [MaxLength(15)]
        public string MeUserId2 { get; set; }

        [Column("MESEQNUMBR", TypeName = "int")]
        public int MeSeqNumber { get; set; }

        /// <summary>
        /// This is the record's currency id and index; MeCheckAuditHdrColumns holds the same pair
        /// for each payment.
        /// </summary>
        [Column("CURNCYID", TypeName = "char")]
        [MaxLength(15)]
        public string CurrencyId { get; set; }

        [Column("CURRNIDX", TypeName = "smallint")]
        public short CurrencyIndex { get; set; }

        /// <summary>
        /// Attachment ids of the stubs the batch printed with, by slot: 1 check, 2 overflow, 3
        /// copy, 4 copy overflow, 5 refund, 6 refund overflow. PrintLogToPdf hands slots 1 and 2 to
        /// the print engine.
        /// </summary>
        [Column("MEATTACHID_1", TypeName = "char")]
        [MaxLength(37)]
        public string MeAttachmentIds_1 { get; set; }

        /// <summary>
        /// Slots 2 to 6 have the same char(37) mapping as slot 1 and are set one by one or through
        /// MeCheckAudit.MeAttachmentIds, where index n maps to MeAttachmentIds_n.
        /// </summary>
        [Column("MEATTACHID_2", TypeName = "char")]
        [MaxLength(37)]
        public string MeAttachmentIds_2 { get; set; }

        [Column("MEATTACHID_3", TypeName = "char")]
        [MaxLength(37)]
        public string MeAttachmentIds_3 { get; set; }

        [Column("MEATTACHID_4", TypeName = "char")]
        [MaxLength(37)]
        public string MeAttachmentIds_4 { get; set; }

        [Column("MEATTACHID_5", TypeName = "char")]
        [MaxLength(37)]
        public string MeAttachmentIds_5 { get; set; }

        [Column("MEATTACHID_6", TypeName = "char")]
        [MaxLength(37)]
        public string MeAttachmentIds_6 { get; set; }
    }
}
