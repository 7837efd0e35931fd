using System;
using System.Globalization;

using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree
{
    /// <summary>
    /// The document information dictionary (ISO 32000-1, 14.3.3).
    /// </summary>
    public class PdfDocumentInformation : PdfTreeNodeBase
    {
        /// <summary>
        /// Initializes a new empty information dictionary.
        /// </summary>
        public PdfDocumentInformation(PdfDocument document)
            : base(document, null, null, new PdfDictionary(document))
        {
        }

        /// <summary>
        /// Wraps an information dictionary already in the document.
        /// </summary>
        internal PdfDocumentInformation(PdfDocument document, PdfBasicObject basicObject)
            : base(document, basicObject)
        {
        }

        /// <summary>Gets or sets the title.</summary>
        public string Title
        {
            get { return GetText("Title"); }
            set { SetText("Title", value); }
        }

        /// <summary>Gets or sets the author.</summary>
        public string Author
        {
            get { return GetText("Author"); }
            set { SetText("Author", value); }
        }

        /// <summary>Gets or sets the subject.</summary>
        public string Subject
        {
            get { return GetText("Subject"); }
            set { SetText("Subject", value); }
        }

        /// <summary>Gets or sets the keywords.</summary>
        public string Keywords
        {
            get { return GetText("Keywords"); }
            set { SetText("Keywords", value); }
        }

        /// <summary>Gets or sets the application that made the original document.</summary>
        public string Creator
        {
            get { return GetText("Creator"); }
            set { SetText("Creator", value); }
        }

        /// <summary>Gets or sets the application that made the PDF.</summary>
        public string Producer
        {
            get { return GetText("Producer"); }
            set { SetText("Producer", value); }
        }

        /// <summary>Gets or sets the creation date.</summary>
        public DateTime CreationDate
        {
            get { return GetDate("CreationDate"); }
            set { SetDate("CreationDate", value); }
        }

        /// <summary>Gets or sets the modification date.</summary>
        public DateTime ModifyDate
        {
            get { return GetDate("ModDate"); }
            set { SetDate("ModDate", value); }
        }

        string GetText(string key)
        {
            PdfString text = GetDictionary().Get(key) as PdfString;
            return text == null ? null : text.ValueAsTextString;
        }

        void SetText(string key, string value)
        {
            // A null value stores null for the key instead of an empty string.
            GetDictionary()[key] = value == null ? null : new PdfString(value);
        }

        /// <summary>
        /// Reads a date string "D:YYYYMMDDHHmmSSOHH'mm" (ISO 32000-1, 7.9.4); DateTime.MinValue when missing.
        /// </summary>
        DateTime GetDate(string key)
        {
            string text = GetText(key);
            if (string.IsNullOrEmpty(text))
                return DateTime.MinValue;
            if (text.StartsWith("D:"))
                text = text.Substring(2);
            // Defaults are year 0, month 1, day 1 and midnight. Fields are read in order until one
            // is cut short or not all digits, and later fields keep their defaults. "D:YYYYMM"
            // thus gives day 1 at midnight. The zone part is never read.
            int[] parts = new int[] { 0, 1, 1, 0, 0, 0 };
            int[] lengths = new int[] { 4, 2, 2, 2, 2, 2 };
            int position = 0;
            for (int i = 0; i < parts.Length && position + lengths[i] <= text.Length; i++)
            {
                int value;
                // NumberStyles.None rejects signs and white space, so a field such as "+1" ends
                // the parse.
                if (!int.TryParse(text.Substring(position, lengths[i]), NumberStyles.None, CultureInfo.InvariantCulture, out value))
                    break;
                parts[i] = value;
                position += lengths[i];
            }
            try
            {
                // Month or day "00" is read as 1. A missing year (0) or an hour, minute or second
                // out of range makes the constructor throw, which gives MinValue.
                return new DateTime(parts[0], Math.Max(1, parts[1]), Math.Max(1, parts[2]), parts[3], parts[4], parts[5]);
            }
            catch (ArgumentOutOfRangeException)
            {
                return DateTime.MinValue;
            }
        }

        void SetDate(string key, DateTime value)
        {
            // MinValue means "no date", matching what GetDate returns for a missing entry.
            if (value == DateTime.MinValue)
            {
                GetDictionary().Remove(key);
                return;
            }
            // The value is written as given, with the offset of the local zone at that time. For
            // example, -05:30 gives "-05'30'"; a zero offset gives "Z".
            TimeSpan offset = TimeZoneInfo.Local.GetUtcOffset(value);
            string zone = offset == TimeSpan.Zero ? "Z" :
                (offset < TimeSpan.Zero ? "-" : "+") + Math.Abs(offset.Hours).ToString("00") + "'" + Math.Abs(offset.Minutes).ToString("00") + "'";
            GetDictionary()[key] = new PdfString("D:" + value.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture) + zone);
        }
    }
}
