using System;

namespace Zalvario.Financial
{
    /// <summary>
    /// Turns GP's stored currency format codes into the characters and counts that the audit log
    /// and the print engine take.
    /// </summary>
    public static class CurrencyFormatExtensions
    {
        public static string GetDecimalSymbolValue(this DecimalSymbol decimalSymbol)
        {
            switch (decimalSymbol)
            {
                case DecimalSymbol.Space: return " ";
                case DecimalSymbol.Period: return ".";
                case DecimalSymbol.Comma: return ",";
                case DecimalSymbol.DollarSign: return "$";
                default: throw new ArgumentOutOfRangeException(nameof(decimalSymbol), decimalSymbol, null);
            }
        }

        public static string GetThousandsSymbolValue(this ThousandsSymbol thousandsSymbol)
        {
            switch (thousandsSymbol)
            {
                case ThousandsSymbol.Space: return " ";
                case ThousandsSymbol.Period: return ".";
                case ThousandsSymbol.Comma: return ",";
                case ThousandsSymbol.Apostrophe: return "'";
                default: throw new ArgumentOutOfRangeException(nameof(thousandsSymbol), thousandsSymbol, null);
            }
        }

        /// <summary>
        /// Parentheses come back as the pair "()", which wraps the amount.
        /// </summary>
        public static string GetNegativeSymbolValue(this NegativeSymbol negativeSymbol)
        {
            switch (negativeSymbol)
            {
                case NegativeSymbol.Minus: return "-";
                case NegativeSymbol.Parentheses: return "()";
                case NegativeSymbol.Credit: return "Cr";
                case NegativeSymbol.UppercaseCredit: return "CR";
                case NegativeSymbol.LowercaseCredit: return "cr";
                default: throw new ArgumentOutOfRangeException(nameof(negativeSymbol), negativeSymbol, null);
            }
        }

        /// <summary>
        /// The number of decimal places, 0 to 5; GP's stored value is one higher.
        /// </summary>
        public static int GetDecimalPlacesCurrencyValue(this DecimalPlacesCurrency decimalPlaces)
        {
            if (decimalPlaces < DecimalPlacesCurrency.Zero || decimalPlaces > DecimalPlacesCurrency.Five)
                throw new ArgumentOutOfRangeException(nameof(decimalPlaces), decimalPlaces, null);

            return (short)decimalPlaces - 1;
        }
    }
}
