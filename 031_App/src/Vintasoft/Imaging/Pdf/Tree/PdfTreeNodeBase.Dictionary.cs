using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree
{
    public abstract partial class PdfTreeNodeBase
    {
        /// <summary>
        /// Gets the dictionary of this node (null when its object is no dictionary).
        /// </summary>
        internal PdfDictionary Dictionary
        {
            get { return GetDictionary(); }
        }
    }
}
