using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree.InteractiveForms
{
    /// <summary>
    /// A terminal check box or radio button: its value is the name of its "on" appearance state, or Off.
    /// </summary>
    public class PdfInteractiveFormSwitchableButtonField : PdfInteractiveFormButtonField
    {
        internal PdfInteractiveFormSwitchableButtonField(PdfDocument document, PdfBasicObject basicObject)
            : base(document, basicObject)
        {
        }

        /// <summary>
        /// Gets or sets the name of the state the button is in (V and AS); null means Off.
        /// </summary>
        public string Value
        {
            get { return GetStateName(); }
            set
            {
                string state = value ?? "Off";
                GetDictionary().SetName("V", state);
                GetDictionary().SetName("AS", state);
            }
        }
    }
}
