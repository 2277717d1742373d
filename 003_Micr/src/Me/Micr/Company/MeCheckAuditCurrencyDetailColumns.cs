using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Zalvario.Financial;

namespace Me.Micr.Company
{
    /// <summary>
    /// The columns that MeCheckAuditCurrencyDetail and MeCheckAuditCurrencyDetailHist share, with
    /// their mapping. Not an entity and in no DbSet: Entity Framework maps these properties into
    /// the table of each class that derives from it.
    /// </summary>
    public abstract class MeCheckAuditCurrencyDetailColumns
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
    }
}
