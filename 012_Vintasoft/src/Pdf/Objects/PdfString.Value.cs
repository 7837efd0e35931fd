namespace Pdf.Objects
{
    using Pdf.Encoding;
    using Pdf.Parsing;

    internal partial class PdfString
    {
        /// <summary>
        /// Gets whether the string is kept in hex form.
        /// </summary>
        internal bool IsHex()
        {
            return isHex;
        }

        /// <summary>
        /// Gets the hex digits of the string.
        /// </summary>
        internal string GetHexText()
        {
            if (hexText == null && bytes != null)
            {
                hexText = PdfText.ToHexString(bytes);
            }
            return hexText;
        }

        /// <summary>
        /// Gets the text of the string; byte data is read one char per byte.
        /// </summary>
        internal string GetText()
        {
            if (text == null && bytes != null)
            {
                char[] chars = new char[bytes.Length];
                for (int i = 0; i < bytes.Length; i++)
                {
                    chars[i] = (char)bytes[i];
                }
                text = new string(chars);
            }
            return text;
        }

        /// <summary>
        /// Reads a literal string token, "(...)", or a hex string token, "&lt;...&gt;".
        /// </summary>
        internal override bool Read(PdfSource source)
        {
            string token = source.ReadToken();
            if (token == null || token.Length < 2)
            {
                return false;
            }
            if (token[0] == '(' && token[token.Length - 1] == ')')
            {
                escapedText = token.Substring(1, token.Length - 2);
                text = PdfText.UnescapeString(escapedText);
                isHex = false;
                return true;
            }
            if (token[0] == '<' && token[token.Length - 1] == '>')
            {
                hexText = token.Substring(1, token.Length - 2);
                bytes = PdfText.FromHexString(hexText);
                isHex = true;
                return bytes != null;
            }
            return false;
        }

        internal override bool IsLeaf()
        {
            return true;
        }
    }
}
