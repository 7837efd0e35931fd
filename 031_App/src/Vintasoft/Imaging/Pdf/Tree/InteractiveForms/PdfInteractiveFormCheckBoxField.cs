using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree.InteractiveForms
{
    /// <summary>
    /// A check box of an interactive form.
    /// </summary>
    public class PdfInteractiveFormCheckBoxField : PdfInteractiveFormSwitchableButtonField
    {
        internal PdfInteractiveFormCheckBoxField(PdfDocument document, PdfBasicObject basicObject)
            : base(document, basicObject)
        {
        }
    }
}
