using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree.InteractiveForms
{
    /// <summary>
    /// A list box of an interactive form.
    /// </summary>
    public class PdfInteractiveFormListBoxField : PdfInteractiveFormChoiceField
    {
        internal PdfInteractiveFormListBoxField(PdfDocument document, PdfBasicObject basicObject)
            : base(document, basicObject)
        {
        }

        /// <summary>
        /// Gets the names of the selected items.
        /// </summary>
        public string[] SelectedItems
        {
            get { return GetSelectedItemNames(); }
        }

        /// <summary>
        /// Sets the indexes of the selected items in the item list (I); null removes them.
        /// </summary>
        public int[] SelectedItemIndexes
        {
            set
            {
                if (value == null)
                {
                    GetDictionary().Remove("I");
                    return;
                }
                PdfArray indexes = new PdfArray(Document);
                foreach (int index in value)
                    indexes.Add(new PdfIntegerNumber(index));
                GetDictionary()["I"] = indexes;
            }
        }
    }
}
