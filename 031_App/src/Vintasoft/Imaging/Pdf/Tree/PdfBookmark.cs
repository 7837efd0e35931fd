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
        /// Initializes a new item with a title, held by a new indirect object; it joins the outline
        /// when added to a <see cref="PdfBookmarkCollection"/>.
        /// </summary>
        public PdfBookmark(PdfDocument document, string title)
            : base(document, null, null, new PdfDictionary(document))
        {
            Title = title;
        }

        /// <summary>
        /// Gets or sets the text shown for the item.
        /// </summary>
        public string Title
        {
            get { return GetDictionary().GetString("Title"); }
            set { GetDictionary().SetString("Title", value ?? string.Empty); }
        }

        /// <summary>
        /// Gets or sets the destination shown when the item is activated (Dest), or null.
        /// </summary>
        public PdfDestinationBase Destination
        {
            get
            {
                PdfBasicObject destination = GetDictionary()["Dest"];
                return destination == null ? null : PdfDestinationBase.Create(Document, destination);
            }
            set { GetDictionary()["Dest"] = value == null ? null : value.BasicObject; }
        }

        /// <summary>
        /// Gets the items below this item.
        /// </summary>
        public PdfBookmarkCollection ChildBookmarks
        {
            get
            {
                if (_childBookmarks == null)
                    _childBookmarks = new PdfBookmarkCollection(Document, GetDictionary(), this);
                return _childBookmarks;
            }
        }
    }
}
