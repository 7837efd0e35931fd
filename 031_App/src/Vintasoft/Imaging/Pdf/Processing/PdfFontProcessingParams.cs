using Vintasoft.Imaging.Pdf.Tree.Fonts;

namespace Vintasoft.Imaging.Pdf.Processing
{
    /// <summary>
    /// The parameters of PDF font processing: one font of a PDF document.
    /// </summary>
    public class PdfFontProcessingParams
    {
        PdfFont _font;

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfFontProcessingParams"/> class.
        /// </summary>
        /// <param name="font">The PDF font.</param>
        public PdfFontProcessingParams(PdfFont font)
        {
            _font = font;
        }

        /// <summary>
        /// Gets the PDF font.
        /// </summary>
        public PdfFont Font
        {
            get
            {
                return _font;
            }
        }

        /// <summary>
        /// Gets the PDF document of the font.
        /// </summary>
        public PdfDocument Document
        {
            get
            {
                return _font.Document;
            }
        }

        /// <summary>
        /// Drops the cached rendering data of the font after its program was changed.
        /// </summary>
        public void ReloadFonts()
        {
            _font.Document.GetFontCache().ResetFont(_font);
        }

        /// <summary>
        /// Returns the name of the font.
        /// </summary>
        public override string ToString()
        {
            return _font.ToString();
        }
    }
}
