using System.Collections.Generic;

using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree.InteractiveForms
{
    /// <summary>
    /// The interactive form of a document (the AcroForm dictionary, PDF 32000-1, 12.7.2).
    /// </summary>
    public partial class PdfDocumentInteractiveForm : PdfTreeNodeBase
    {

        #region Fields

        PdfInteractiveFormFieldList _fields;

        PdfInteractiveFormFieldList _calculationOrder;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new, empty interactive form of a document.
        /// </summary>
        public PdfDocumentInteractiveForm(PdfDocument document)
            : base(document, null, null, new PdfDictionary(document))
        {
            GetDictionary()["Fields"] = new PdfArray(document);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfDocumentInteractiveForm"/> class.
        /// </summary>
        internal PdfDocumentInteractiveForm(PdfDocument document, PdfBasicObject basicObject)
            : base(document, basicObject)
        {
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the root fields of the form (Fields).
        /// </summary>
        public PdfInteractiveFormFieldList Fields
        {
            get
            {
                if (_fields == null)
                {
                    if (!(GetDictionary().Get("Fields") is PdfArray))
                        GetDictionary()["Fields"] = new PdfArray(Document);
                    _fields = new PdfInteractiveFormFieldList(Document, GetDictionary()["Fields"], this);
                }
                return _fields;
            }
        }

        /// <summary>
        /// Gets the fields in the order their values are calculated (CO), or null.
        /// </summary>
        public PdfInteractiveFormFieldList CalculationOrder
        {
            get
            {
                if (_calculationOrder == null && GetDictionary().Get("CO") is PdfArray)
                    _calculationOrder = new PdfInteractiveFormFieldList(Document, GetDictionary()["CO"], this);
                return _calculationOrder;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether viewers must make the appearances of the fields (NeedAppearances).
        /// </summary>
        public bool NeedAppearances
        {
            get { return GetDictionary().GetBoolean("NeedAppearances"); }
            set { GetDictionary().SetBoolean("NeedAppearances", value); }
        }

        /// <summary>
        /// Gets or sets the signature flags of the document (SigFlags).
        /// </summary>
        public PdfDocumentSignatureFlags SignatureFlags
        {
            get { return (PdfDocumentSignatureFlags)GetDictionary().GetInteger("SigFlags"); }
            set { GetDictionary().SetInteger("SigFlags", (int)value); }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Makes the target field a copy of the source field: the entries of the source field
        /// (value, flags, appearance ...), except those that place it in the field tree and on a
        /// page, are copied to the target field.
        /// </summary>
        /// <param name="source">The source field.</param>
        /// <param name="target">The target field.</param>
        public static void CopyFieldClone(PdfInteractiveFormField source, PdfInteractiveFormField target)
        {
            PdfDictionary sourceDictionary = source.GetDictionary();
            PdfDictionary targetDictionary = target.GetDictionary();
            if (sourceDictionary == targetDictionary)
                return;
            sourceDictionary.CopyTo(targetDictionary, true, new string[] { "Parent", "Kids", "P", "Rect" });
        }

        /// <summary>
        /// Returns all fields of the form, each parent before its kids.
        /// </summary>
        public PdfInteractiveFormField[] GetFields()
        {
            List<PdfInteractiveFormField> result = new List<PdfInteractiveFormField>();
            AddFields(Fields, result, false, new HashSet<PdfInteractiveFormField>());
            return result.ToArray();
        }

        /// <summary>
        /// Returns the terminal fields of the form.
        /// </summary>
        public PdfInteractiveFormField[] GetTerminalFields()
        {
            List<PdfInteractiveFormField> result = new List<PdfInteractiveFormField>();
            AddFields(Fields, result, true, new HashSet<PdfInteractiveFormField>());
            return result.ToArray();
        }

        /// <summary>
        /// Returns the signature fields of the form.
        /// </summary>
        public PdfInteractiveFormSignatureField[] GetSignatureFields()
        {
            List<PdfInteractiveFormSignatureField> result = new List<PdfInteractiveFormSignatureField>();
            foreach (PdfInteractiveFormField field in GetFields())
                if (field is PdfInteractiveFormSignatureField)
                    result.Add((PdfInteractiveFormSignatureField)field);
            return result.ToArray();
        }

        /// <summary>
        /// Returns the field with a fully qualified name, or null.
        /// </summary>
        public PdfInteractiveFormField FindField(string fullyQualifiedName)
        {
            foreach (PdfInteractiveFormField field in GetFields())
                if (field.FullyQualifiedName == fullyQualifiedName)
                    return field;
            return null;
        }

        static void AddFields(PdfInteractiveFormFieldList fields, List<PdfInteractiveFormField> result, bool terminalOnly, HashSet<PdfInteractiveFormField> visited)
        {
            foreach (PdfInteractiveFormField field in fields)
            {
                if (field == null || !visited.Add(field))
                    continue;
                PdfInteractiveFormFieldList kids = field.Kids;
                if (!terminalOnly || kids == null)
                    result.Add(field);
                if (kids != null)
                    AddFields(kids, result, terminalOnly, visited);
            }
        }

        #endregion

    }
}
