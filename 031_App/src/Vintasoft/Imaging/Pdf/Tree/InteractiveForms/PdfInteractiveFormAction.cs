using System.Collections.Generic;

using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree.InteractiveForms
{
    /// <summary>
    /// An action on the fields of the interactive form (submit, reset, import): Fields names the
    /// fields, and bit 1 of Flags (Include/Exclude) makes it name the fields left out.
    /// </summary>
    public class PdfInteractiveFormAction : PdfAction
    {
        PdfInteractiveFormFieldList _fields;

        /// <summary>
        /// Initializes a new form action of a type.
        /// </summary>
        protected PdfInteractiveFormAction(PdfDocument document, PdfActionType actionType)
            : base(document, actionType)
        {
        }

        internal PdfInteractiveFormAction(PdfDocument document, PdfBasicObject basicObject)
            : base(document, basicObject)
        {
        }

        /// <summary>
        /// Gets or sets the fields the action names (Fields), or null for all fields.
        /// </summary>
        public PdfInteractiveFormFieldList Fields
        {
            get
            {
                if (_fields == null && GetDictionary().Get("Fields") is PdfArray)
                    _fields = new PdfInteractiveFormFieldList(Document, GetDictionary()["Fields"], this, true);
                return _fields;
            }
            set
            {
                _fields = value;
                GetDictionary()["Fields"] = value == null ? null : value.Array;
            }
        }

        /// <summary>
        /// Returns the fields the action works on: the named fields, or with the Exclude flag the
        /// terminal fields that are not named (all terminal fields when none are named).
        /// </summary>
        internal PdfInteractiveFormField[] GetActionFields()
        {
            PdfDocumentInteractiveForm form = Document.InteractiveForm;
            PdfInteractiveFormFieldList named = Fields;
            bool exclude = (GetDictionary().GetInteger("Flags") & 1) != 0;
            if (named != null && !exclude)
            {
                List<PdfInteractiveFormField> fields = new List<PdfInteractiveFormField>();
                foreach (PdfInteractiveFormField field in named)
                    if (field != null)
                        fields.Add(field);
                return fields.ToArray();
            }
            if (form == null)
                return new PdfInteractiveFormField[0];
            List<PdfInteractiveFormField> result = new List<PdfInteractiveFormField>(form.GetTerminalFields());
            if (named != null)
                foreach (PdfInteractiveFormField field in named)
                    result.Remove(field);
            return result.ToArray();
        }
    }
}
