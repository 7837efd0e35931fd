using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Tree.Fonts;

namespace App.Text
{
    /// <summary>
    /// Represents a TrueType PDF font.
    /// </summary>
    internal class TrueTypeFont : SimpleFont
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TrueTypeFont"/> class.
        /// </summary>
        /// <param name="document">PdfDocument</param>
        /// <param name="value">Value of PDF object, that represents the font data.</param>
        internal TrueTypeFont(PdfDocument document, PdfBasicObject value)
            : base(document, value)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TrueTypeFont"/> class.
        /// </summary>
        /// <param name="document">PdfDocument.</param>
        internal TrueTypeFont(PdfDocument document)
            : base(document, PdfFontType.TrueType)
        {
        }
    }
}
