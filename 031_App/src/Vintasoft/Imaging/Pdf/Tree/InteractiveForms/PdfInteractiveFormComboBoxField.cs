using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree.InteractiveForms
{
    /// <summary>
    /// A combo box of an interactive form.
    /// </summary>
    public class PdfInteractiveFormComboBoxField : PdfInteractiveFormChoiceField
    {
        internal PdfInteractiveFormComboBoxField(PdfDocument document, PdfBasicObject basicObject)
            : base(document, basicObject)
        {
        }

        /// <summary>
        /// Gets or sets the selected (or typed) item (V); null removes the value.
        /// </summary>
        public string SelectedItem
        {
            get
            {
                string[] names = GetSelectedItemNames();
                return names == null || names.Length == 0 ? null : names[0];
            }
            set
            {
                SetValue(value == null ? null : new PdfString(value));
            }
        }
    }
}
