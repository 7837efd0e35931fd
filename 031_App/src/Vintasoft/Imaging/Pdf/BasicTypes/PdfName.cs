using System.Text;

using App.Text;

namespace Vintasoft.Imaging.Pdf.BasicTypes
{
    /// <summary>
    /// The PDF name object (ISO 32000-1, 7.3.5).
    /// </summary>
    public sealed class PdfName : PdfBasicObject
    {
        string _value;

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfName"/> class.
        /// </summary>
        public PdfName()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfName"/> class.
        /// </summary>
        /// <param name="value">The name without the leading solidus.</param>
        public PdfName(string value)
        {
            _value = value;
        }

        /// <summary>
        /// Gets or sets the name without the leading solidus.
        /// </summary>
        public string Value
        {
            get { return _value; }
            set { _value = value; }
        }

        /// <summary>
        /// Gets the type of this object.
        /// </summary>
        public override PdfBasicObjectType ObjectType
        {
            get { return PdfBasicObjectType.Name; }
        }

        internal override bool ReadFrom(PdfObjectParser parser)
        {
            string token = parser.LastToken;
            if (token == null || token.Length == 0 || token[0] != '/')
                return false;
            _value = Decode(token.Substring(1));
            return true;
        }

        /// <summary>
        /// Decodes the #xx escapes of a name.
        /// </summary>
        internal static string Decode(string text)
        {
            if (text.IndexOf('#') < 0)
                return text;
            StringBuilder result = new StringBuilder();
            for (int i = 0; i < text.Length; i++)
            {
                int hi, lo;
                if (text[i] == '#' && i + 2 < text.Length &&
                    (hi = ObjectReaderBase.HexValue(text[i + 1])) >= 0 && (lo = ObjectReaderBase.HexValue(text[i + 2])) >= 0)
                {
                    result.Append((char)(hi * 16 + lo));
                    i += 2;
                }
                else
                    result.Append(text[i]);
            }
            return result.ToString();
        }

        internal override void Write(PdfObjectWriter writer)
        {
            StringBuilder text = new StringBuilder("/");
            foreach (char c in _value ?? "")
            {
                if (c <= ' ' || c > '~' || c == '#' || ObjectReaderBase.IsDelimiter(c))
                    text.Append('#').Append((c & 0xFF).ToString("X2"));
                else
                    text.Append(c);
            }
            writer.WriteToken(text.ToString());
        }

        /// <summary>
        /// Returns the name as a string.
        /// </summary>
        public override string ToString()
        {
            return "/" + _value;
        }
    }
}
