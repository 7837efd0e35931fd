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
    }
}
