/*
 * Represents a PDF name. ToString puts a table prefix before the stored escaped form when there is
 * one, and otherwise escapes the name on each call.
 */
namespace Pdf.Objects
{
    using EncodedStrings;
    using Pdf.Encoding;
    using Pdf.Parsing;

    internal partial class PdfName : PdfNode
    {
        #region Fields

        string name;
        string escapedName;

        #endregion

        #region Constructors

        internal PdfName()
        {
            kind = PdfKind.Name;
        }

        internal PdfName(string value)
        {
            kind = PdfKind.Name;
            name = value;
        }

        #endregion

        #region Methods

        public override string ToString()
        {
            // A set escapedName is used as is; without one the text comes from PdfText.EscapeName.
            return EncodedStringTable.ш() + (this.escapedName == null ? PdfText.EscapeName(this.GetName()) : this.escapedName);
        }
        #endregion
    }
}
