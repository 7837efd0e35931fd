using System.Collections;
using System.Collections.Generic;

using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree
{
    /// <summary>
    /// The items of an outline level: the chain from the First entry of the parent along the Next entries.
    /// </summary>
    public class PdfBookmarkCollection : IEnumerable<PdfBookmark>
    {
        List<PdfBookmark> _items = new List<PdfBookmark>();

        PdfDocument _document;

        PdfDictionary _parent;

        PdfTreeNodeBase _parentNode;

        internal PdfBookmarkCollection(PdfDocument document, PdfDictionary parent, PdfTreeNodeBase parentNode)
        {
            _document = document;
            _parent = parent;
            _parentNode = parentNode;
            HashSet<PdfDictionary> visited = new HashSet<PdfDictionary>();
            PdfBasicObject item = parent == null ? null : parent["First"];
            while (item != null)
            {
                PdfDictionary dictionary = PdfBasicObject.Extract(item) as PdfDictionary;
                if (dictionary == null || !visited.Add(dictionary))
                    break;
                _items.Add(new PdfBookmark(document, item, parentNode));
                item = dictionary["Next"];
            }
        }

        /// <summary>
        /// Gets the item count.
        /// </summary>
        public int Count
        {
            get { return _items.Count; }
        }

        /// <summary>
        /// Gets the item at an index.
        /// </summary>
        public PdfBookmark this[int index]
        {
            get { return _items[index]; }
        }

        /// <summary>
        /// Adds an item at the end of the level: it is chained after the last item (Prev/Next), the
        /// parent's First/Last entries are set, and the Count of the parent and its ancestors grows by one
        /// (the items are open). The top level makes the catalog's Outlines dictionary when it has none.
        /// </summary>
        public void Add(PdfBookmark bookmark)
        {
            if (_parent == null)
            {
                PdfDictionary outlines = new PdfDictionary(_document);
                outlines.SetName("Type", "Outlines");
                _document.Catalog.GetDictionary()["Outlines"] = _document.MakeIndirect(outlines);
                _parent = outlines;
            }
            PdfIndirectReference parentReference = _parentNode is PdfBookmark ? _parentNode.MakeIndirect() : _document.Catalog.GetDictionary()["Outlines"] as PdfIndirectReference;
            PdfIndirectReference reference = bookmark.MakeIndirect();
            PdfDictionary item = bookmark.GetDictionary();
            item["Parent"] = parentReference;
            if (_items.Count > 0)
            {
                PdfBookmark last = _items[_items.Count - 1];
                last.GetDictionary()["Next"] = reference;
                item["Prev"] = last.MakeIndirect();
            }
            else
            {
                _parent["First"] = reference;
            }
            _parent["Last"] = reference;
            _items.Add(bookmark);
            for (PdfDictionary ancestor = _parent; ancestor != null; ancestor = ancestor.Get("Parent") as PdfDictionary)
                ancestor.SetInteger("Count", ancestor.GetInteger("Count") + 1);
        }

        /// <summary>
        /// Returns an enumerator of the items.
        /// </summary>
        public IEnumerator<PdfBookmark> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _items.GetEnumerator();
        }
    }
}
