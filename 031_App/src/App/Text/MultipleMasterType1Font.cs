using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Tree.Fonts;

namespace App.Text
{
    /// <summary>
    /// Multiple master Type1 PDF font.
    /// </summary>
    internal class MultipleMasterType1Font : SimpleFont
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MultipleMasterType1Font"/> class.
        /// </summary>
        /// <param name="document">PdfDocument</param>
        /// <param name="value">Value of PDF object, that represents the font data.</param>
        internal MultipleMasterType1Font(PdfDocument document, PdfBasicObject value)
            : base(document, value)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MultipleMasterType1Font"/> class.
        /// </summary>
        /// <param name="document">PdfDocument.</param>
        internal MultipleMasterType1Font(PdfDocument document)
            : base(document, PdfFontType.MMType1)
        {
        }
    }
}
