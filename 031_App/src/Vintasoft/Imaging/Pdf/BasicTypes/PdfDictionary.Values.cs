namespace Vintasoft.Imaging.Pdf.BasicTypes
{
    public partial class PdfDictionary
    {
        /// <summary>
        /// Sets the entry to a name (null removes the entry).
        /// </summary>
        internal void SetName(string key, string value)
        {
            SetNameValue(key, value);
        }

        /// <summary>
        /// Returns the entry as a boolean (false when missing or no boolean).
        /// </summary>
        internal bool GetBoolean(string key)
        {
            PdfBoolean value = Get(key) as PdfBoolean;
            return value != null && value.Value;
        }

        /// <summary>
        /// Sets the entry to a boolean.
        /// </summary>
        internal void SetBoolean(string key, bool value)
        {
            this[key] = new PdfBoolean(value);
        }

        /// <summary>
        /// Returns the entry as an integer (0 when missing or no number).
        /// </summary>
        internal int GetInteger(string key)
        {
            return GetInt(key);
        }

        /// <summary>
        /// Sets the entry to an integer.
        /// </summary>
        internal void SetInteger(string key, int value)
        {
            this[key] = new PdfIntegerNumber(value);
        }

        /// <summary>
        /// Returns the entry as a float (0 when missing or no number).
        /// </summary>
        internal float GetFloat(string key)
        {
            return GetFloat(key, 0);
        }

        /// <summary>
        /// Sets the entry to a number.
        /// </summary>
        internal void SetFloat(string key, float value)
        {
            this[key] = PdfArray.CreateNumber(value);
        }

        /// <summary>
        /// Returns the entry as a text string, or null.
        /// </summary>
        internal string GetString(string key)
        {
            PdfString value = Get(key) as PdfString;
            return value == null ? null : value.ValueAsTextString;
        }

        /// <summary>
        /// Sets the entry to a text string (null removes the entry).
        /// </summary>
        internal void SetString(string key, string value)
        {
            this[key] = value == null ? null : new PdfString(value);
        }

        /// <summary>
        /// Returns the entry as a text string, or null.
        /// </summary>
        internal string GetUnicodeString(string key)
        {
            return GetString(key);
        }

        /// <summary>
        /// Sets the entry to a text string (null removes the entry).
        /// </summary>
        internal void SetUnicodeString(string key, string value)
        {
            SetString(key, value);
        }

        /// <summary>
        /// Returns the entry as stored when it is an indirect reference, or null.
        /// </summary>
        internal PdfIndirectReference GetIndirectReference(string key)
        {
            return this[key] as PdfIndirectReference;
        }
    }
}
