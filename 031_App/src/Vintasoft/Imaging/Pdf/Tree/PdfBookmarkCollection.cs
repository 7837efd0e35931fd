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

        internal PdfBookmarkCollection(PdfDocument document, PdfDictionary parent, PdfTreeNodeBase parentNode)
        {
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
