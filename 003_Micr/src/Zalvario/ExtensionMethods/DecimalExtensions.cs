using System;
using System.Collections.Generic;
using System.Globalization;

namespace Zalvario.ExtensionMethods
{
    public static class DecimalExtensions
    {
        private static readonly string[] Ones =
        {
            "Zero", "One", "Two", "Three", "Four", "Five", "Six", "Seven", "Eight", "Nine", "Ten", "Eleven", "Twelve",
            "Thirteen", "Fourteen", "Fifteen", "Sixteen", "Seventeen", "Eighteen", "Nineteen"
        };

        private static readonly string[] Tens =
        {
            "", "", "Twenty", "Thirty", "Forty", "Fifty", "Sixty", "Seventy", "Eighty", "Ninety"
        };

        private static readonly string[] Scales =
        {
            "", "Thousand", "Million", "Billion", "Trillion", "Quadrillion", "Quintillion", "Sextillion", "Septillion", "Octillion"
        };

        /// <summary>
        /// The amount written out as a check shows it, rounded to cents: 1234.56 with "Dollars"
        /// and "Cents" gives "One Thousand Two Hundred Thirty-Four Dollars and 56 Cents". The units
        /// are used as given, whatever the amount. minorInWords writes the cents out as well
        /// ("Fifty-Six Cents"); false keeps them as two digits. A negative amount starts with
        /// "Minus".
        /// </summary>
        public static string ToAmountWords(this decimal amount, string majorUnit, string minorUnit, bool minorInWords)
        {
            decimal rounded = Math.Round(Math.Abs(amount), 2, MidpointRounding.AwayFromZero);
            decimal major = decimal.Truncate(rounded);
            int minor = (int)((rounded - major) * 100);

            string minorText = minorInWords ? NumberToWords(minor) : minor.ToString("00", CultureInfo.InvariantCulture);

            return (amount < 0 && rounded != 0 ? "Minus " : string.Empty)
                + NumberToWords(major) + " " + majorUnit + " and " + minorText + " " + minorUnit;
        }

        private static string NumberToWords(decimal number)
        {
            if (number == 0)
                return Ones[0];

            var groups = new List<string>();
            for (int scale = 0; number > 0; scale++)
            {
                int group = (int)(number % 1000);
                number = decimal.Truncate(number / 1000);

                if (group != 0)
                    groups.Insert(0, scale == 0 ? GroupToWords(group) : GroupToWords(group) + " " + Scales[scale]);
            }

            return string.Join(" ", groups);
        }

        /// <summary>
        /// 1 to 999 in words, hyphenating 21 to 99 ("Thirty-Four") and with no "and" after the
        /// hundreds.
        /// </summary>
        private static string GroupToWords(int group)
        {
            var words = new List<string>();

            if (group >= 100)
            {
                words.Add(Ones[group / 100] + " Hundred");
                group %= 100;
            }

            if (group >= 20)
                words.Add(Tens[group / 10] + (group % 10 == 0 ? string.Empty : "-" + Ones[group % 10]));
            else if (group > 0)
                words.Add(Ones[group]);

            return string.Join(" ", words);
        }
    }
}
