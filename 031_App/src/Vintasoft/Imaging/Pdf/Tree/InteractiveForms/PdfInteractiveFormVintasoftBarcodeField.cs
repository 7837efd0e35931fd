using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree.InteractiveForms
{
    /// <summary>
    /// A barcode field whose paper metadata names the symbology of this library's own barcode writer.
    /// </summary>
    public class PdfInteractiveFormVintasoftBarcodeField : PdfInteractiveFormBarcodeField
    {
        /// <summary>
        /// The symbology name (PMD Symbology) that marks this library's barcode fields. The text is
        /// not part of the sources: it is empty.
        /// </summary>
        internal static readonly string nds = string.Empty;

        internal PdfInteractiveFormVintasoftBarcodeField(PdfDocument document, PdfBasicObject basicObject)
            : base(document, basicObject)
        {
        }
    }
}
