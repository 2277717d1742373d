namespace Zalvario.Purchasing
{
    /// <summary>
    /// A payables document's type, numbered as GP stores it in DOCTYPE. Check is GP's payment.
    /// </summary>
    public enum DocumentType : short
    {
        Invoice = 1,
        FinanceCharge = 2,
        MiscellaneousCharge = 3,
        Return = 4,
        CreditMemo = 5,
        Check = 6,
        ScheduledPayment = 7
    }

    /// <summary>
    /// Whether a payables document is still in a batch (GP's work tables) or posted (its open or
    /// history tables).
    /// </summary>
    public enum DocumentState : short
    {
        Batch = 1,
        Posted = 2
    }

    /// <summary>
    /// A payables distribution's type, numbered as GP stores it in DISTTYPE.
    /// </summary>
    public enum DistributionType : short
    {
        Cash = 1,
        Payables = 2,
        DiscountAvailable = 3,
        DiscountTaken = 4,
        FinanceCharge = 5,
        Purchase = 6,
        TradeDiscount = 7,
        MiscellaneousCharge = 8,
        Freight = 9,
        Taxes = 10,
        WriteOff = 11,
        Other = 12,
        GstDiscount = 13,
        PpsAmount = 14,
        Rounding = 16,
        RealizedGain = 17,
        RealizedLoss = 18,
        DueTo = 19,
        DueFrom = 20
    }

    /// <summary>
    /// The kind of control record a distribution belongs to, numbered as GP stores it in
    /// CNTRLTYP: Ordinary for vouchers, Payment for payments.
    /// </summary>
    public enum ControlType : short
    {
        Ordinary = 0,
        Payment = 1,
        AlignmentForm = 2
    }
}
