using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree.InteractiveForms
{
    /// <summary>
    /// A button field of an interactive form (PDF 32000-1, 12.7.4.2).
    /// </summary>
    public class PdfInteractiveFormButtonField : PdfInteractiveFormField
    {
        internal PdfInteractiveFormButtonField(PdfDocument document, PdfBasicObject basicObject)
            : base(document, basicObject)
        {
        }

        /// <summary>
        /// Returns whether the button is a push button (Ff bit 17).
        /// </summary>
        internal bool IsPushButton()
        {
            return (Flags & (1 << 16)) != 0;
        }

        /// <summary>
        /// Returns whether the button is a radio button (Ff bit 16).
        /// </summary>
        internal bool IsRadioButton()
        {
            return (Flags & (1 << 15)) != 0;
        }

        /// <summary>
        /// Returns the state name the value (V) gives; null for none or Off.
        /// </summary>
        internal string GetStateName()
        {
            PdfName value = FieldValue as PdfName;
            return value == null || value.Value == "Off" ? null : value.Value;
        }
    }
}
