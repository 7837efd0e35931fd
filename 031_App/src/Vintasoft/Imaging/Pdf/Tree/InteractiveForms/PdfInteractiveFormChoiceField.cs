using App.Text;
using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree.InteractiveForms
{
    /// <summary>
    /// A choice field of an interactive form: a list box or a combo box (PDF 32000-1, 12.7.4.4).
    /// </summary>
    public class PdfInteractiveFormChoiceField : PdfInteractiveFormField
    {
        sealed class ItemFactory : TreeNodeFactory
        {
            internal override PdfTreeNodeBase CreateNode(PdfDocument document, PdfBasicObject basicObject, PdfTreeNodeBase parent)
            {
                return ChoiceFieldItemNodeFactory.CreateChoiceFieldItem(document, basicObject);
            }
        }

        PdfTreeNodeList<PdfInteractiveFormChoiceFieldItem> _items;

        internal PdfInteractiveFormChoiceField(PdfDocument document, PdfBasicObject basicObject)
            : base(document, basicObject)
        {
        }

        /// <summary>
        /// Gets the items of the field (Opt), or null when the field has none.
        /// </summary>
        public PdfTreeNodeList<PdfInteractiveFormChoiceFieldItem> Items
        {
            get
            {
                if (_items == null && GetInheritable("Opt") is PdfArray)
                {
                    PdfDictionary owner = GetDictionary();
                    while (!owner.ContainsKey("Opt"))
                        owner = owner.Get("Parent") as PdfDictionary;
                    _items = new PdfTreeNodeList<PdfInteractiveFormChoiceFieldItem>(Document, owner["Opt"], this, new ItemFactory());
                }
                return _items;
            }
        }

        /// <summary>
        /// Returns whether the field is a combo box (Ff bit 18).
        /// </summary>
        internal bool IsComboBox()
        {
            return (Flags & (1 << 17)) != 0;
        }

        /// <summary>
        /// Returns the names of the selected items (V: a text string or an array of them), or null.
        /// </summary>
        public string[] GetSelectedItemNames()
        {
            PdfBasicObject value = FieldValue;
            if (value is PdfString)
                return new string[] { ((PdfString)value).ValueAsTextString };
            PdfArray array = value as PdfArray;
            if (array == null)
                return null;
            string[] names = new string[array.Count];
            for (int i = 0; i < array.Count; i++)
            {
                PdfString name = array.Get(i) as PdfString;
                names[i] = name == null ? string.Empty : name.ValueAsTextString;
            }
            return names;
        }
    }
}
