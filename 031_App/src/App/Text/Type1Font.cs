using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Tree.Fonts;

namespace App.Text
{
    /// <summary>
    /// Represents the PDF Type1 font.
    /// </summary>
    internal class Type1Font : SimpleFont
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Type1Font"/> class.
        /// </summary>
        /// <param name="document">PdfDocument</param>
        /// <param name="value">Value of PDF object, that represents the font data.</param>
        internal Type1Font(PdfDocument document, PdfBasicObject value)
            : base(document, value)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Type1Font"/> class.
        /// </summary>
        /// <param name="document">PdfDocument.</param>
        internal Type1Font(PdfDocument document)
            : base(document, PdfFontType.Type1)
        {
        }

        #endregion

    }
}
