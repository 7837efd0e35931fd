using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree.InteractiveForms
{
    /// <summary>
    /// A group of check boxes of an interactive form.
    /// </summary>
    public class PdfInteractiveFormCheckBoxGroupField : PdfInteractiveFormSwitchableButtonGroupField
    {
        internal PdfInteractiveFormCheckBoxGroupField(PdfDocument document, PdfBasicObject basicObject)
            : base(document, basicObject)
        {
        }
    }
}
