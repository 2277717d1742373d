/*
 * Holds stateless helpers used across the connector: splitting a padded phone string into number
 * and extension, optional XML elements, URL splitting, XElement serialization, file-name cleanup
 * and formatting of dates that may hold the empty sentinel.
 */
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace Zalvario.Meep.Connector
{
    public static class Utils
    {
        #region Configuration

        public static short MeepDictionary => 8209;
        #endregion Configuration

        #region Miscellaneous

        public static string PhonePart(string phone)
        {
            // A string made only of zeros, or an empty one, counts as no phone; otherwise at most
            // the first 10 characters are kept. A null phone throws because Length is read first.
            if (phone == "".PadRight(phone.Length, '0')) return "";
            return phone.Length <= 10 ? phone : phone.Substring(0, 10);
        }

        public static string ExtensionPart(string phone)
        {
            // The extension is characters 10 to 13 with leading zeros removed, so a 14-character
            // value ending in 0042 gives 42 and one ending in 0000 gives an empty string.
            if (phone.Length < 14 || phone == "".PadRight(phone.Length, '0')) return "";
            return phone.Substring(10, 4).TrimStart('0');
        }

        /// <summary>
        /// Creates a simple XElement if value is not a blank string, else null
        /// </summary>
        public static XElement OptionalXElement(string tag, string value)
        {
            if (string.IsNullOrWhiteSpace(value)) return null;
            return new XElement(tag, value);
        }

        #endregion Miscellaneous


        #region URL

        /// <summary>
        /// Separates the URL into its base URL (http:\\any.domain.com) and path (the rest of the string).
        /// Returns false if not a valid format URL string and sets both out parameters to null
        /// </summary>
        public static bool ParseUrl(string url, out Uri baseUrl, out string path)
        {
            // Group 1 takes scheme and host up to the first slash. An optional path must start
            // with a slash and have at least two more characters, the last not a slash, so a URL
            // ending in a slash fails the match and returns false.
            var match = Regex.Match(url, @"^(https?://[^/]*)(/(.+[^/]))?$");
            if (!match.Success)
            {
                baseUrl = null;
                path = null;
                return false;
            }
            baseUrl = new Uri(match.Groups[1].Value);
            if (match.Groups.Count >= 3)
            {
                // Group 2 keeps the path's leading slash; when the URL has no path its Value is an
                // empty string.
                path = match.Groups[2].Value;
            }
            else
            {
                path = "";
            }
            return true;
        }

        #endregion


        #region Serialization

        /// <summary>
        /// Serializes with XmlSerializer for T rather than the runtime type of obj, writes into
        /// memory, and re-parses the bytes as UTF-8 text.
        /// </summary>
        public static XElement ToXElement<T>(this object obj)
        {
            using (var memoryStream = new MemoryStream())
            using (TextWriter streamWriter = new StreamWriter(memoryStream))
            {
                var xmlSerializer = new XmlSerializer(typeof(T));
                xmlSerializer.Serialize(streamWriter, obj);
                return XElement.Parse(Encoding.UTF8.GetString(memoryStream.ToArray()));
            }
        }
        public static T FromXElement<T>(this XElement xElement)
        {
            var xmlSerializer = new XmlSerializer(typeof(T));
            return (T)xmlSerializer.Deserialize(xElement.CreateReader());
        }

        #endregion Serialization


        #region String Manipulation

        /// <summary>
        /// Each character the platform reports as invalid in file names becomes an underscore, so
        /// the length is unchanged.
        /// </summary>
        public static string ToFileName(this string fileName)
        {
            foreach (var invalidFileNameChar in Path.GetInvalidFileNameChars())
                fileName = fileName.Replace(invalidFileNameChar, '_');
            return fileName;
        }

        #endregion String Manipulation


        #region DateTime

        /// <summary>
        /// Returns specified date if not DEX_DATE null else empty string
        /// </summary>
        public static string DexDateToString(this DateTime date, string format)
        {
            // Only a value exactly equal to the sentinel built here, time of day included, gives
            // an empty string; any other value is formatted.
            return !date.Equals(new DateTime(1900, 1, 1)) ? date.ToString(format) : "";
        }

        #endregion DateTime

    }
}
