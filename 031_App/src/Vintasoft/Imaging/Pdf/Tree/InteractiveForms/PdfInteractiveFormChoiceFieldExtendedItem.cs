using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree.InteractiveForms
{
    /// <summary>
    /// An item of a choice field given as a pair [export value, displayed text].
    /// </summary>
    public class PdfInteractiveFormChoiceFieldExtendedItem : PdfInteractiveFormChoiceFieldItem
    {
        internal PdfInteractiveFormChoiceFieldExtendedItem(PdfDocument document, PdfBasicObject basicObject)
            : base(document, basicObject)
        {
        }

        /// <summary>
        /// Gets the text shown for the item (the second element of the pair).
        /// </summary>
        public override string DisplayedValue
        {
            get { return GetText(1); }
        }

        /// <summary>
        /// Gets the value exported for the item (the first element of the pair).
        /// </summary>
        public string ExportedValue
        {
            get { return GetText(0); }
        }

        string GetText(int index)
        {
            PdfArray pair = GetObject() as PdfArray;
            PdfString text = pair == null || pair.Count <= index ? null : pair.Get(index) as PdfString;
            return text == null ? null : text.ValueAsTextString;
        }
    }
}
