using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree.InteractiveForms
{
    /// <summary>
    /// An import-data action: it reads field values from a file.
    /// </summary>
    public class PdfInteractiveFormImportDataAction : PdfInteractiveFormAction
    {
        internal PdfInteractiveFormImportDataAction(PdfDocument document, PdfBasicObject basicObject)
            : base(document, basicObject)
        {
        }
    }
}
