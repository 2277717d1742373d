namespace Zalvario.Financial
{
    /// <summary>
    /// Where the currency symbol goes, as GP stores it in MC40200.CYSYMPLC.
    /// </summary>
    public enum CurrencySymbolPlacement : short
    {
        Before = 0,
        After = 1
    }

    /// <summary>
    /// The sign that marks a negative amount, as GP stores it in MC40200.NEGSYMBL.
    /// </summary>
    public enum NegativeSymbol : short
    {
        Minus = 1,
        Parentheses = 2,
        Credit = 3,
        UppercaseCredit = 4,
        LowercaseCredit = 5
    }

    /// <summary>
    /// Whether the negative sign goes before or after the amount, as GP stores it in
    /// MC40200.NEGSMPLC.
    /// </summary>
    public enum NegativeSymbolPlacement : short
    {
        Before = 0,
        After = 1
    }

    /// <summary>
    /// Where the negative sign sits against the currency symbol, as GP stores it in
    /// MC40200.NGSMAMPC: Outside puts it beyond the symbol (-$1.00), Inside between the symbol
    /// and the digits ($-1.00).
    /// </summary>
    public enum NegativeSymbolAmountPlacement : short
    {
        Outside = 0,
        Inside = 1
    }

    /// <summary>
    /// The decimal separator, as GP stores it in MC40200.DECSYMBL.
    /// </summary>
    public enum DecimalSymbol : short
    {
        Space = 1,
        Period = 2,
        Comma = 3,
        DollarSign = 4
    }

    /// <summary>
    /// The thousands separator, as GP stores it in MC40200.THOUSSYM.
    /// </summary>
    public enum ThousandsSymbol : short
    {
        Space = 1,
        Period = 2,
        Comma = 3,
        Apostrophe = 4
    }

    /// <summary>
    /// Decimal places of a currency, as GP stores them in MC40200.DECPLCUR: one more than the
    /// number of places, so 1 means none.
    /// </summary>
    public enum DecimalPlacesCurrency : short
    {
        Zero = 1,
        One = 2,
        Two = 3,
        Three = 4,
        Four = 5,
        Five = 6
    }
}
