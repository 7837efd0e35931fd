using System;
using System.Drawing;

using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Tree.Annotations;

namespace Vintasoft.Imaging.Pdf.Tree.InteractiveForms
{
    /// <summary>
    /// A field of an interactive form (PDF 32000-1, 12.7.3).
    /// </summary>
    public partial class PdfInteractiveFormField : PdfTreeNodeBase
    {

        #region Fields

        /// <summary>
        /// The key the field nodes are looked up under in the document's node table.
        /// </summary>
        internal static readonly Type NodeTableKey = typeof(PdfInteractiveFormField);

        PdfInteractiveFormFieldList _kids;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfInteractiveFormField"/> class.
        /// </summary>
        public PdfInteractiveFormField(PdfDocument document, PdfBasicObject basicObject)
            : base(document, basicObject)
        {
        }

        /// <summary>
        /// Initializes a new terminal field of a type, merged with its widget annotation
        /// (PDF 32000-1, 12.5.6.19), held by a new indirect object.
        /// </summary>
        internal PdfInteractiveFormField(PdfDocument document, string fieldType, string name, RectangleF rect)
            : base(document, null, null, new PdfDictionary(document))
        {
            PdfDictionary dictionary = GetDictionary();
            dictionary.SetName("FT", fieldType);
            dictionary.SetString("T", name);
            dictionary.SetName("Type", "Annot");
            dictionary.SetName("Subtype", "Widget");
            dictionary["Rect"] = PdfArray.Create(rect);
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets or sets the partial name of the field (T).
        /// </summary>
        public string PartialName
        {
            get { return GetDictionary().GetString("T"); }
            set { GetDictionary().SetString("T", value); }
        }

        /// <summary>
        /// Gets the fully qualified name: the partial names from the root field down, joined by periods.
        /// </summary>
        public string FullyQualifiedName
        {
            get
            {
                string name = PartialName;
                PdfInteractiveFormField parent = ParentField;
                if (parent == null)
                    return name;
                string parentName = parent.FullyQualifiedName;
                if (string.IsNullOrEmpty(parentName))
                    return name;
                if (name == null)
                    return parentName;
                return parentName + "." + name;
            }
        }

        /// <summary>
        /// Gets the parent field (Parent), or null for a root field.
        /// </summary>
        public PdfInteractiveFormField ParentField
        {
            get
            {
                PdfBasicObject parent = GetDictionary()["Parent"];
                if (!(PdfBasicObject.Extract(parent) is PdfDictionary))
                    return null;
                return PdfInteractiveFormFieldList.CreateField(Document, parent);
            }
        }

        /// <summary>
        /// Gets the child fields, or null for a terminal field (whose kids, if any, are widgets).
        /// </summary>
        public PdfInteractiveFormFieldList Kids
        {
            get
            {
                if (IsTerminalField)
                    return null;
                if (_kids == null)
                    _kids = new PdfInteractiveFormFieldList(Document, GetDictionary()["Kids"], this);
                return _kids;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the field has no child fields.
        /// </summary>
        public bool IsTerminalField
        {
            get
            {
                PdfArray kids = GetDictionary().GetArray("Kids");
                if (kids == null)
                    return true;
                for (int i = 0; i < kids.Count; i++)
                {
                    PdfDictionary kid = kids.GetDictionary(i);
                    if (kid != null && kid.ContainsKey("T"))
                        return false;
                }
                return kids.Count > 0;
            }
        }

        /// <summary>
        /// Gets the widget annotation of a terminal field: the field itself when merged with it,
        /// else its first kid; null when the field has none.
        /// </summary>
        public PdfWidgetAnnotation Annotation
        {
            get
            {
                if (!IsTerminalField)
                    return null;
                PdfArray kids = GetDictionary().GetArray("Kids");
                if (kids != null && kids.Count > 0)
                    return new PdfWidgetAnnotation(Document, kids[0]);
                if (GetDictionary().GetName("Subtype") == "Widget")
                    return new PdfWidgetAnnotation(Document, BasicObject);
                return null;
            }
        }

        /// <summary>
        /// Gets the value of the field (V, inherited from the parents).
        /// </summary>
        public PdfBasicObject FieldValue
        {
            get { return GetInheritable("V"); }
        }

        /// <summary>
        /// Gets the default value of the field (DV, inherited from the parents).
        /// </summary>
        public PdfBasicObject FieldDefaultValue
        {
            get { return GetInheritable("DV"); }
        }

        /// <summary>
        /// Gets the field flags (Ff, inherited from the parents).
        /// </summary>
        internal int Flags
        {
            get
            {
                PdfNumber flags = GetInheritable("Ff") as PdfNumber;
                return flags == null ? 0 : (int)flags.Number;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the field must not be exported by a submit-form action (Ff bit 3).
        /// </summary>
        public bool IsNoExport
        {
            get { return (Flags & 4) != 0; }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Returns the field type (FT, inherited from the parents), or an empty string.
        /// </summary>
        internal string GetFieldType()
        {
            PdfName type = GetInheritable("FT") as PdfName;
            return type == null ? string.Empty : type.Value;
        }

        /// <summary>
        /// Sets the value of the field (V); null removes it.
        /// </summary>
        public void SetValue(PdfBasicObject value)
        {
            GetDictionary()["V"] = value;
        }

        /// <summary>
        /// Resets the value of the field to its default value (DV); the kids are reset too when asked.
        /// </summary>
        public virtual void ResetValue(bool resetChildren)
        {
            PdfBasicObject defaultValue = FieldDefaultValue;
            SetValue(defaultValue == null ? null : PdfBasicObject.Extract(defaultValue));
            if (resetChildren && Kids != null)
                foreach (PdfInteractiveFormField kid in Kids)
                    if (kid != null)
                        kid.ResetValue(true);
        }

        /// <summary>
        /// Returns an entry of the field or of the nearest parent that has it.
        /// </summary>
        internal PdfBasicObject GetInheritable(string key)
        {
            PdfDictionary dictionary = GetDictionary();
            while (dictionary != null)
            {
                PdfBasicObject value = dictionary.Get(key);
                if (value != null)
                    return value;
                dictionary = dictionary.Get("Parent") as PdfDictionary;
            }
            return null;
        }

        #endregion

    }
}
