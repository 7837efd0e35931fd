using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree.InteractiveForms
{
    /// <summary>
    /// An item of a choice field (an entry of Opt that is a text string).
    /// </summary>
    public class PdfInteractiveFormChoiceFieldItem : PdfTreeNodeBase
    {
        internal PdfInteractiveFormChoiceFieldItem(PdfDocument document, PdfBasicObject basicObject)
            : base(document, basicObject)
        {
        }

        /// <summary>
        /// Gets the text shown for the item.
        /// </summary>
        public virtual string DisplayedValue
        {
            get
            {
                PdfString value = GetObject() as PdfString;
                return value == null ? null : value.ValueAsTextString;
            }
        }
    }
}
