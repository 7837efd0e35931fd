using System;
using System.Globalization;

using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Processing;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Processing.Analyzers;

namespace App.Text
{
    /// <summary>
    /// An output intent dictionary of the catalog.
    /// </summary>
    internal partial class PdfResourceEntry : PdfTreeNodeBase
    {
        internal PdfResourceEntry(PdfDocument document, PdfBasicObject basicObject)
            : base(document, basicObject)
        {
        }

        /// <summary>
        /// Returns the DestOutputProfile of the output intent (null when missing).
        /// </summary>
        internal PdfIccProfileResource GetDestOutputProfile()
        {
            PdfBasicObject profile = GetDictionary().Get("DestOutputProfile");
            // Only a stream counts as a profile; a missing entry or any other object type gives
            // null. The entry as stored, not the resolved stream, is handed to the resource.
            return PdfBasicObject.Extract(profile) is PdfStream ? new PdfIccProfileResource(Document, profile) : null;
        }
    }

    /// <summary>
    /// Finds the output intent of the catalog with the specified subtype (S entry).
    /// </summary>
    internal partial class PdfResourceLookup : PdfGetter<PdfDocumentCatalog, PdfResourceEntry>
    {
        string subtype;

        internal PdfResourceLookup(string subtype) { this.subtype = subtype; }

        public override bool TryGetPropertyValue(PdfDocumentCatalog target, out PdfResourceEntry value)
        {
            value = FindOutputIntent(target, subtype);
            return value != null;
        }

        internal static PdfResourceEntry FindOutputIntent(PdfDocumentCatalog catalog, string subtype)
        {
            PdfArray intents = PdfAnalyzers.GetEntry(catalog, "OutputIntents") as PdfArray;
            // A missing OutputIntents entry, or one that is not an array, skips the loop, so the
            // result is null.
            for (int i = 0; intents != null && i < intents.Count; i++)
            {
                PdfDictionary intent = PdfBasicObject.Extract(intents[i]) as PdfDictionary;
                // The first intent whose S name equals the subtype wins. Array elements that are
                // not dictionaries are skipped.
                if (intent != null && intent.GetName("S") == subtype)
                    return new PdfResourceEntry(catalog.Document, intents[i]);
            }
            return null;
        }
    }

    /// <summary>
    /// The Names dictionary of the catalog.
    /// </summary>
    internal class CatalogValue : PdfTreeNodeBase
    {
        internal CatalogValue(PdfDocument document, PdfBasicObject basicObject)
            : base(document, basicObject)
        {
        }
    }

    /// <summary>
    /// A date of the document information or of XMP metadata, compared as an instant.
    /// </summary>
    internal class InfoDateValue
    {
        DateTimeOffset value;

        InfoDateValue(DateTimeOffset value) { this.value = value; }

        /// <summary>
        /// Parses a PDF date: D:YYYYMMDDHHmmSSOHH'mm' (parts after the year optional).
        /// </summary>
        internal static InfoDateValue FromPdfDate(string text)
        {
            if (string.IsNullOrEmpty(text))
                return null;
            if (text.StartsWith("D:"))
                text = text.Substring(2);
            string digits = text;
            TimeSpan offset = TimeSpan.Zero;
            // The first Z, '+' or '-' ends the date digits. For '+05'30'' the parts are 05 and 30,
            // giving an offset of 5:30; '-' negates it.
            int zone = text.IndexOfAny(new char[] { 'Z', '+', '-' });
            if (zone >= 0)
            {
                digits = text.Substring(0, zone);
                string[] parts = text.Substring(zone + 1).Replace("'", " ").Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                // After Z any trailing parts are ignored and the offset stays zero.
                if (text[zone] != 'Z' && parts.Length > 0)
                {
                    // int.Parse throws on non-numeric offset parts, unlike the TryParseExact
                    // below, which returns null.
                    offset = new TimeSpan(int.Parse(parts[0], CultureInfo.InvariantCulture), parts.Length > 1 ? int.Parse(parts[1], CultureInfo.InvariantCulture) : 0, 0);
                    if (text[zone] == '-')
                        offset = offset.Negate();
                }
            }
            // Omitted trailing parts default to zero. A year-only value becomes the year plus ten
            // zeros.
            digits = digits.PadRight(14, '0');
            // A month or day of 00 cannot be parsed, so the omitted month and day become 01. A
            // year-only value therefore reads as January 1 at midnight.
            if (digits.Substring(4, 2) == "00") digits = digits.Substring(0, 4) + "01" + digits.Substring(6);
            if (digits.Substring(6, 2) == "00") digits = digits.Substring(0, 6) + "01" + digits.Substring(8);
            DateTime date;
            // Digits past the seconds are cut off before parsing.
            if (!DateTime.TryParseExact(digits.Substring(0, 14), "yyyyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                return null;
            return new InfoDateValue(new DateTimeOffset(date, offset));
        }

        /// <summary>
        /// Parses an XMP date (ISO 8601).
        /// </summary>
        internal static InfoDateValue FromXmpDate(string text)
        {
            DateTimeOffset date;
            // A value without an offset is taken as UTC.
            if (text == null || !DateTimeOffset.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out date))
                return null;
            return new InfoDateValue(date);
        }

        public override bool Equals(object obj)
        {
            InfoDateValue other = obj as InfoDateValue;
            // Compares instants, so the same moment written with different offsets is equal. The
            // hash uses the same UTC value, which keeps it consistent with equality.
            return other != null && other.value.UtcDateTime == value.UtcDateTime;
        }

        public override int GetHashCode() { return value.UtcDateTime.GetHashCode(); }
    }
}
