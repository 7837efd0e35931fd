namespace PdfParsing
{
    using System.Globalization;

    /// <summary>
    /// Number tokens of PDF syntax: invariant digits, read and written without culture.
    /// </summary>
    partial class PdfNumberParser
    {
        /// <summary>
        /// Gets the ASCII digits of the number.
        /// </summary>
        internal static byte[] ToBytes(int value)
        {
            return System.Text.Encoding.ASCII.GetBytes(value.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Parses an integer token; throws when the token is no integer.
        /// </summary>
        internal static int ParseInt(string token)
        {
            return int.Parse(token, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture);
        }

        internal static bool TryParseInt(string token, out int value)
        {
            return int.TryParse(token, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out value);
        }

        internal static long ParseLong(string token)
        {
            return long.Parse(token, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture);
        }
    }
}
