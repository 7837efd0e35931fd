using System.Drawing;

using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree.Annotations
{
    /// <summary>
    /// The appearances of an annotation (the AP dictionary, PDF 32000-1, 12.5.5): a normal (N),
    /// rollover (R) and down (D) appearance, each a form XObject or a dictionary of form XObjects
    /// by state name.
    /// </summary>
    public class PdfAnnotationAppearances : PdfTreeNodeBase
    {

        #region Constructors

        /// <summary>
        /// Initializes new, empty appearances.
        /// </summary>
        /// <param name="document">Parent PDF document.</param>
        public PdfAnnotationAppearances(PdfDocument document)
            : base(document, new PdfDictionary(document))
        {
        }

        internal PdfAnnotationAppearances(PdfDocument document, PdfBasicObject basicObject)
            : base(document, basicObject)
        {
        }

        #endregion



        #region Methods

        /// <summary>
        /// Returns the appearance form of a type and state (state null: the appearance has no
        /// states), or null when there is none.
        /// </summary>
        /// <param name="stateType">The appearance type.</param>
        /// <param name="stateName">The state name, or null.</param>
        /// <param name="create">Whether a missing form is made (with an empty bounding box).</param>
        internal PdfFormXObjectResource GetForm(PdfAnnotationAppearanceStateType stateType, string stateName, bool create)
        {
            PdfBasicObject entry = GetDictionary().Get(GetKey(stateType));
            PdfBasicObject formObject = entry;
            if (PdfBasicObject.Extract(entry) is PdfDictionary && !(PdfBasicObject.Extract(entry) is PdfStream))
                formObject = stateName == null ? null : ((PdfDictionary)PdfBasicObject.Extract(entry)).Get(stateName);
            else if (stateName != null)
                formObject = null;
            if (PdfBasicObject.Extract(formObject) is PdfStream)
                return new PdfFormXObjectResource(Document, formObject);
            if (!create)
                return null;
            PdfFormXObjectResource form = new PdfFormXObjectResource(Document, RectangleF.Empty);
            SetForm(form, stateType, stateName);
            return form;
        }

        /// <summary>
        /// Sets the appearance form of a type and state (state null: the appearance has no states).
        /// </summary>
        internal void SetForm(PdfFormXObjectResource form, PdfAnnotationAppearanceStateType stateType, string stateName)
        {
            string key = GetKey(stateType);
            if (stateName == null)
            {
                GetDictionary()[key] = form.MakeIndirect();
                return;
            }
            PdfDictionary states = GetDictionary().GetDictionary(key);
            if (states == null || states is PdfStream)
            {
                states = new PdfDictionary(Document);
                GetDictionary()[key] = states;
            }
            states[stateName] = form.MakeIndirect();
        }

        static string GetKey(PdfAnnotationAppearanceStateType stateType)
        {
            switch (stateType)
            {
                case PdfAnnotationAppearanceStateType.Rollover:
                    return "R";
                case PdfAnnotationAppearanceStateType.Down:
                    return "D";
                default:
                    return "N";
            }
        }

        #endregion

    }
}
