using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree.InteractiveForms
{
    /// <summary>
    /// A text field whose widget shows its text as a barcode (the widget carries paper metadata).
    /// </summary>
    public class PdfInteractiveFormBarcodeField : PdfInteractiveFormTextField
    {
        internal PdfInteractiveFormBarcodeField(PdfDocument document, PdfBasicObject basicObject)
            : base(document, basicObject)
        {
        }
    }
}
