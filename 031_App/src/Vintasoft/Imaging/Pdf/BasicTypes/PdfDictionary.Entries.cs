namespace Vintasoft.Imaging.Pdf.BasicTypes
{
    public partial class PdfDictionary
    {
        /// <summary>
        /// Sets the entry to an integer.
        /// </summary>
        internal void jqf(string key, int value)
        {
            this[key] = new PdfIntegerNumber(value);
        }

        /// <summary>
        /// Sets the entry to a text string (null removes the entry).
        /// </summary>
        internal void jqf(string key, string value)
        {
            SetString(key, value);
        }

        /// <summary>
        /// Returns the entry as a text string, or null.
        /// </summary>
        internal string jqe(string key)
        {
            return GetString(key);
        }

        /// <summary>
        /// Returns a copy of the dictionary for the document (indirect objects of the document are shared).
        /// </summary>
        internal PdfDictionary jqp(PdfDocument document)
        {
            return CreateCopy(document);
        }
    }
}
