using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree.InteractiveForms
{
    /// <summary>
    /// A group of check boxes or radio buttons (a non-terminal button field): its value names the
    /// appearance state of the kid that is on.
    /// </summary>
    public class PdfInteractiveFormSwitchableButtonGroupField : PdfInteractiveFormButtonField
    {
        internal PdfInteractiveFormSwitchableButtonGroupField(PdfDocument document, PdfBasicObject basicObject)
            : base(document, basicObject)
        {
        }

        /// <summary>
        /// Gets or sets the appearance state name of the kid that is on (V); null means none (Off).
        /// The kids' AS entries follow: the kid that has the state gets it, the others Off.
        /// </summary>
        public string CheckedAppearanceStateName
        {
            get { return GetStateName(); }
            set
            {
                string state = value ?? "Off";
                GetDictionary().SetName("V", state);
                PdfArray kids = GetDictionary().GetArray("Kids");
                if (kids == null)
                    return;
                for (int i = 0; i < kids.Count; i++)
                {
                    PdfDictionary kid = kids.GetDictionary(i);
                    if (kid == null)
                        continue;
                    PdfDictionary normalAppearance = kid.GetDictionary("AP") == null ? null : kid.GetDictionary("AP").GetDictionary("N");
                    bool hasState = normalAppearance != null && normalAppearance.ContainsKey(state);
                    kid.SetName("AS", hasState ? state : "Off");
                }
            }
        }
    }
}
