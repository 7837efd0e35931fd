using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree.InteractiveForms
{
    /// <summary>
    /// A radio button of an interactive form.
    /// </summary>
    public class PdfInteractiveFormRadioButtonField : PdfInteractiveFormSwitchableButtonField
    {
        internal PdfInteractiveFormRadioButtonField(PdfDocument document, PdfBasicObject basicObject)
            : base(document, basicObject)
        {
        }
    }
}
