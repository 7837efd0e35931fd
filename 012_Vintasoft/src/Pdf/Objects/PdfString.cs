/*
 * Represents a PDF string in one of two forms: hex, built from bytes, or literal, built from text.
 * ToString chooses the form from isHex and wraps the text in matching table delimiters.
 */
namespace Pdf.Objects
{
    using System;
    using EncodedStrings;
    using Pdf.Encoding;
    using Pdf.Document;

    internal partial class PdfString : PdfNode
    {
        #region Fields

        byte[] bytes;
        string escapedText;
        bool isHex;

        string hexText;

        string text;

        #endregion

        #region Constructors

        internal PdfString()
        {
            kind = PdfKind.String;
        }

        /// <summary>
        /// Byte input is kept together with its hex text and marked as hex.
        /// </summary>
        internal PdfString(byte[] data)
        {
            kind = PdfKind.String;
            bytes = data;
            hexText = PdfText.ToHexString(data);
            isHex = true;
        }

        internal PdfString(string value)
        {
            kind = PdfKind.String;
            text = value;
            isHex = false;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Clearing escapedText makes ToString escape the new text again instead of returning the
        /// old escaped form.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal void SetText(string value)
        {
            text = value;
            escapedText = null;
            NotifyChanged();
        }

        public override string ToString()
        {
            if (this.IsHex())
            {
                return EncodedStringTable.DecodeAt676Len2() + this.GetHexText() + EncodedStringTable.DecodeAt688Len2();
            }
            // Literal form: a stored escapedText is used as is; otherwise the text is escaped
            // through PdfText.EscapeString.
            return EncodedStringTable.Џ() + (this.escapedText == null ? PdfText.EscapeString(this.GetText()) : this.escapedText) + EncodedStringTable.В();
        }

        #endregion
    }
}
