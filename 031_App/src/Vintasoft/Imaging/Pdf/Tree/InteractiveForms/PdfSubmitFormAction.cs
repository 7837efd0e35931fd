using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree.InteractiveForms
{
    /// <summary>
    /// A submit-form action: it sends the values of fields to a URL.
    /// </summary>
    public class PdfSubmitFormAction : PdfInteractiveFormAction
    {
        internal PdfSubmitFormAction(PdfDocument document, PdfBasicObject basicObject)
            : base(document, basicObject)
        {
        }
    }
}
