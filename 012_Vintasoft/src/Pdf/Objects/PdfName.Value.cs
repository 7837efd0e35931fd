namespace Pdf.Objects
{
    using Pdf.Encoding;
    using Pdf.Parsing;

    internal partial class PdfName
    {
        /// <summary>
        /// Gets the name without its prefix.
        /// </summary>
        internal string GetName()
        {
            return name;
        }

        /// <summary>
        /// Returns the same decoded text as GetName.
        /// </summary>
        internal string GetValue()
        {
            return name;
        }

        /// <summary>
        /// On false the token has still been consumed and the fields keep their old values; a
        /// caller that wants to retry backs up with SetDepth.
        /// </summary>
        internal override bool Read(PdfSource source)
        {
            string token = source.ReadToken();
            if (token == null || token.Length == 0 || token[0] != '/')
            {
                return false;
            }
            // escapedName keeps the raw text after the '/', and name holds the same text with
            // escapes decoded.
            escapedName = token.Substring(1);
            name = PdfText.DecodeNameEscapes(escapedName);
            return true;
        }

        internal override bool IsLeaf()
        {
            return true;
        }
    }
}
