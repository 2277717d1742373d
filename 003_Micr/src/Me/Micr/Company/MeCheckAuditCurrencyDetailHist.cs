using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Zalvario.Financial;

namespace Me.Micr.Company
{
    /// <summary>
    /// History twin of MeCheckAuditCurrencyDetail.
    /// </summary>
    [Table("ME240467")]
    public class MeCheckAuditCurrencyDetailHist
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

        [Column("CHECKID", TypeName = "int")]
        public int CheckId { get; set; }

        [Column("SEQNUMBR", TypeName = "int")]
        public int SequenceNumber { get; set; }

        [Column("CRNCYSYM", TypeName = "char")]
        [MaxLength(3)]
        public string CurrencySymbol { get; set; }

        [Column("DECPLCUR", TypeName = "smallint")]
        public DecimalPlacesCurrency DecimalPlacesCurrency { get; set; }

        [Column("INCLSPAC", TypeName = "bit")]
        public bool IncludeSpace { get; set; }

        /// <summary>
        /// True when the currency symbol goes after the amount. Likewise the negative-symbol flags
        /// are true when the sign goes after the amount, or outside it.
        /// </summary>
        [Column("MECRNCYSYMPLC", TypeName = "bit")]
        public bool MeCurrencySymbolPlacement { get; set; }

        [Column("MEDECSYMBOL", TypeName = "char")]
        [MaxLength(3)]
        public string MeDecimalSymbol { get; set; }

        [Column("METHOUSSYMBOL", TypeName = "char")]
        [MaxLength(3)]
        public string MeThousandSymbol { get; set; }

        [Column("MENEGSYMBOL", TypeName = "char")]
        [MaxLength(3)]
        public string MeNegativeSymbol { get; set; }

        [Column("MENEGSYMPLC", TypeName = "bit")]
        public bool MeNegativeSymbolPlacement { get; set; }

        [Column("MENEGSYMAMTPLC", TypeName = "bit")]
        public bool MeNegativeSymbolAmountPlacement { get; set; }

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
        public static explicit operator MeCheckAuditCurrencyDetailHist(MeCheckAuditCurrencyDetail item)
        {
            if (item == null)
                return null;

            return new MeCheckAuditCurrencyDetailHist
            {
                QueueId = item.QueueId,
                CheckbookId = item.CheckbookId,
                BatchNumber = item.BatchNumber,
                UserId = item.UserId,
                DocumentNumber = item.DocumentNumber,
                CheckId = item.CheckId,
                SequenceNumber = item.SequenceNumber,
                CurrencySymbol = item.CurrencySymbol,
                DecimalPlacesCurrency = item.DecimalPlacesCurrency,
                IncludeSpace = item.IncludeSpace,
                MeCurrencySymbolPlacement = item.MeCurrencySymbolPlacement,
                MeDecimalSymbol = item.MeDecimalSymbol,
                MeThousandSymbol = item.MeThousandSymbol,
                MeNegativeSymbol = item.MeNegativeSymbol,
                MeNegativeSymbolPlacement = item.MeNegativeSymbolPlacement,
                MeNegativeSymbolAmountPlacement = item.MeNegativeSymbolAmountPlacement,
                MeSeqNumber = item.MeSeqNumber
            };
        }

        /// <summary>
        /// Copies the shared columns into a new pending row; the history-only ones are dropped. Null
        /// converts to null.
        /// </summary>
        public static explicit operator MeCheckAuditCurrencyDetail(MeCheckAuditCurrencyDetailHist item)
        {
            if (item == null)
                return null;

            return new MeCheckAuditCurrencyDetail
            {
                QueueId = item.QueueId,
                CheckbookId = item.CheckbookId,
                BatchNumber = item.BatchNumber,
                UserId = item.UserId,
                DocumentNumber = item.DocumentNumber,
                CheckId = item.CheckId,
                SequenceNumber = item.SequenceNumber,
                CurrencySymbol = item.CurrencySymbol,
                DecimalPlacesCurrency = item.DecimalPlacesCurrency,
                IncludeSpace = item.IncludeSpace,
                MeCurrencySymbolPlacement = item.MeCurrencySymbolPlacement,
                MeDecimalSymbol = item.MeDecimalSymbol,
                MeThousandSymbol = item.MeThousandSymbol,
                MeNegativeSymbol = item.MeNegativeSymbol,
                MeNegativeSymbolPlacement = item.MeNegativeSymbolPlacement,
                MeNegativeSymbolAmountPlacement = item.MeNegativeSymbolAmountPlacement,
                MeSeqNumber = item.MeSeqNumber
            };
        }
    }
}
