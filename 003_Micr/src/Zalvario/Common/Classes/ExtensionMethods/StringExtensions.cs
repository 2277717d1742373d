/*
 * Extension helpers on strings: a blank test, turning a value that matches another into null, and
 * wrapping a value as a SqlString.
 */
using System.Data.SqlTypes;

namespace Zalvario.Common.Classes.ExtensionMethods
{
    public static class StringExtensions
    {
        public static bool IsNullOrWhiteSpace(this string value)
        {
            return string.IsNullOrWhiteSpace(value);
        }

        /// <summary>
        /// Null when the value equals compareValue, else the value.
        /// </summary>
        public static string NullIf(this string value, string compareValue)
        {
            // The == test is ordinal and case-sensitive, so "abc" compared with "ABC" stays "abc".
            return value == compareValue ? null : value;
        }

        public static SqlString ToSqlString(this string value)
        {
            // A null value gives a SqlString whose IsNull is true.
            return new SqlString(value);
        }
    }
}
