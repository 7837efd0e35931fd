using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree
{
    /// <summary>
    /// An item of the document outline (ISO 32000-1, 12.3.3).
    /// </summary>
    public class PdfBookmark : PdfTreeNodeBase
    {
        PdfBookmarkCollection _childBookmarks;

        internal PdfBookmark(PdfDocument document, PdfBasicObject basicObject, PdfTreeNodeBase parent)
            : base(document, parent, basicObject)
        {
        }

        /// <summary>
        /// Gets or sets the text shown for the item.
        /// </summary>
        public string Title
        {
            get { return iqd().GetString("Title"); }
            set { iqd().SetString("Title", value ?? string.Empty); }
        }

        /// <summary>
        /// Gets the items below this item.
        /// </summary>
        public PdfBookmarkCollection ChildBookmarks
        {
            get
            {
                if (_childBookmarks == null)
                    _childBookmarks = new PdfBookmarkCollection(Document, iqd(), this);
                return _childBookmarks;
            }
        }
    }
}
