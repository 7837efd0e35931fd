using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree.Fonts
{
    /// <summary>
    /// A standard PDF font (ISO 32000-1, 9.6.2.2): a Type1 font dictionary that names one of the 14 fonts
    /// a reader has, with no embedded program and no Widths (the reader knows the metrics).
    /// </summary>
    internal class StandardPdfFont : App.Text.Type1Font
    {
        /// <summary>
        /// Initializes a new standard font of a document.
        /// </summary>
        internal StandardPdfFont(PdfDocument document, PdfStandardFontType standardFontType)
            : base(document)
        {
            PdfDictionary dictionary = GetDictionary();
            dictionary["BaseFont"] = new PdfName(StandardFontMetrics.GetFontName(standardFontType));
            // the symbolic fonts keep their own encoding
            if (!StandardFontMetrics.IsSymbolic(standardFontType))
                dictionary["Encoding"] = new PdfName("WinAnsiEncoding");
        }
    }
}
