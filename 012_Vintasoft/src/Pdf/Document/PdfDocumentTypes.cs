namespace Pdf.Document
{
    using System.Globalization;

    /// <summary>
    /// State of a cross-reference entry.
    /// </summary>
    internal enum PdfXrefEntryState
    {
        Free,
        InUse,
        Compressed
    }

    /// <summary>
    /// PDF/A conformance of a document; None for a plain document.
    /// </summary>
    internal enum ConformanceLevel
    {
        None,
        PDF_A_1a,
        PDF_A_1b
    }

    /// <summary>
    /// Converts between a minor version number (4 for PDF 1.4) and its header text.
    /// </summary>
    internal static class PdfVersions
    {
        /// <summary>
        /// Gets the minor version from version text such as "1.4", or -1.
        /// </summary>
        internal static int GetMinorVersion(string text)
        {
            int minor;
            if (text != null && text.Length >= 3 && text[0] == '1' && text[1] == '.' &&
                int.TryParse(text.Substring(2).Trim(), NumberStyles.None, CultureInfo.InvariantCulture, out minor))
            {
                return minor;
            }
            return -1;
        }

        internal static string GetVersionText(int minor)
        {
            return "1." + minor.ToString(CultureInfo.InvariantCulture);
        }
    }
}
