using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree.InteractiveForms
{
    /// <summary>
    /// A push button of an interactive form: it keeps no value.
    /// </summary>
    public class PdfInteractiveFormPushButtonField : PdfInteractiveFormButtonField
    {
        internal PdfInteractiveFormPushButtonField(PdfDocument document, PdfBasicObject basicObject)
            : base(document, basicObject)
        {
        }
    }
}
