using System;
using System.Collections;
using System.Collections.Generic;

using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree
{
    /// <summary>
    /// The pages of a document, read from the page tree (ISO 32000-1, 7.7.3); a changed list is
    /// written back as a page tree of one level.
    /// </summary>
    public class PdfPageCollection : IEnumerable<PdfPage>
    {
        static readonly string[] InheritableKeys = new string[] { "Resources", "MediaBox", "CropBox", "Rotate" };

        PdfDocument _document;

        List<PdfPage> _pages = new List<PdfPage>();

        bool _isChanged;

        /// <summary>
        /// The objects of other documents copied into this one, so that pages of one source share their copies.
        /// </summary>
        Dictionary<PdfDocument, Dictionary<PdfIndirectObject, PdfIndirectReference>> _copies = new Dictionary<PdfDocument, Dictionary<PdfIndirectObject, PdfIndirectReference>>();

        internal PdfPageCollection(PdfDocument document)
        {
            _document = document;
            PdfBasicObject root = document.Catalog.GetDictionary()["Pages"];
            CollectPages(root, new HashSet<PdfDictionary>(), 0);
        }

        void CollectPages(PdfBasicObject node, HashSet<PdfDictionary> visited, int depth)
        {
            PdfDictionary dictionary = PdfBasicObject.Extract(node) as PdfDictionary;
            if (dictionary == null || !visited.Add(dictionary) || depth > 64)
                return;
            PdfArray kids = dictionary.GetArray("Kids");
            string type = dictionary.GetName("Type");
            if (type == "Page" || (kids == null && type != "Pages"))
            {
                PdfTreeNodeBase existing;
                PdfIndirectReference reference = node as PdfIndirectReference;
                if (reference != null && _document.TryGetTreeNode(reference, out existing) && existing is PdfPage)
                    _pages.Add((PdfPage)existing);
                else
                    _pages.Add(new PdfPage(_document, node));
                return;
            }
            if (kids == null)
                return;
            for (int i = 0; i < kids.Count; i++)
                CollectPages(kids[i], visited, depth + 1);
        }

        /// <summary>
        /// Gets the page count.
        /// </summary>
        public int Count
        {
            get { return _pages.Count; }
        }

        /// <summary>
        /// Gets or sets the page at an index.
        /// </summary>
        public PdfPage this[int index]
        {
            get { return _pages[index]; }
            set
            {
                _pages[index] = Import(value);
                _isChanged = true;
            }
        }

        /// <summary>
        /// Adds a page (a page of another document is copied).
        /// </summary>
        public void Add(PdfPage page)
        {
            _pages.Add(Import(page));
            _isChanged = true;
        }

        /// <summary>
        /// Adds pages.
        /// </summary>
        public void AddRange(PdfPage[] pages)
        {
            foreach (PdfPage page in pages)
                Add(page);
        }

        /// <summary>
        /// Removes the page at an index.
        /// </summary>
        public void RemoveAt(int index)
        {
            _pages.RemoveAt(index);
            _isChanged = true;
        }

        /// <summary>
        /// Removes all pages.
        /// </summary>
        public void Clear()
        {
            _pages.Clear();
            _isChanged = true;
        }

        /// <summary>
        /// Returns the index of a page, or -1.
        /// </summary>
        public int IndexOf(PdfPage page)
        {
            return _pages.IndexOf(page);
        }

        /// <summary>
        /// Returns the pages as an array.
        /// </summary>
        public PdfPage[] ToArray()
        {
            return _pages.ToArray();
        }

        /// <summary>
        /// Returns the page that a reference names, or null.
        /// </summary>
        public PdfPage GetPageByReference(PdfIndirectReference reference)
        {
            foreach (PdfPage page in _pages)
                if (reference.Equals(page.IndirectReference))
                    return page;
            return null;
        }

        /// <summary>
        /// Returns an enumerator of the pages.
        /// </summary>
        public IEnumerator<PdfPage> GetEnumerator()
        {
            return _pages.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _pages.GetEnumerator();
        }

        /// <summary>
        /// Returns the page as a page of this document: a page of another document is copied with
        /// the objects it uses (the attributes it inherits become its own).
        /// </summary>
        PdfPage Import(PdfPage page)
        {
            if (page == null)
                throw new ArgumentNullException("page");
            if (page.Document == _document)
            {
                page.MakeIndirect();
                return page;
            }
            PdfDictionary source = page.GetDictionary();
            PdfDictionary flat = new PdfDictionary(page.Document);
            source.CopyTo(flat, true, new string[] { "Parent", "Annots", "B", "StructParents" });
            foreach (string key in InheritableKeys)
                if (!flat.ContainsKey(key) && page.GetInherited(key) != null)
                    flat[key] = page.GetInherited(key);
            Dictionary<PdfIndirectObject, PdfIndirectReference> copied;
            if (!_copies.TryGetValue(page.Document, out copied))
            {
                copied = new Dictionary<PdfIndirectObject, PdfIndirectReference>();
                _copies[page.Document] = copied;
            }
            PdfDictionary copy = (PdfDictionary)PdfObjectCopier.Copy(flat, _document, copied);
            return new PdfPage(_document, _document.CreateIndirectObject(copy).Reference);
        }

        /// <summary>
        /// Writes a changed page list as the page tree: one Pages node whose kids are the pages.
        /// </summary>
        internal void UpdatePageTree()
        {
            if (!_isChanged)
                return;
            PdfDictionary catalog = _document.Catalog.GetDictionary();
            PdfBasicObject rootReference = catalog["Pages"];
            PdfDictionary root = PdfBasicObject.Extract(rootReference) as PdfDictionary;
            if (root == null || !(rootReference is PdfIndirectReference))
            {
                root = new PdfDictionary(_document);
                root["Type"] = new PdfName("Pages");
                rootReference = _document.CreateIndirectObject(root).Reference;
                catalog["Pages"] = rootReference;
            }
            PdfArray kids = new PdfArray(_document);
            foreach (PdfPage page in _pages)
            {
                PdfDictionary dictionary = page.GetDictionary();
                // attributes inherited from nodes that no longer stand above the page become its own
                foreach (string key in InheritableKeys)
                {
                    if (!dictionary.ContainsKey(key))
                    {
                        PdfBasicObject inherited = page.GetInherited(key);
                        if (inherited != null)
                            dictionary[key] = inherited;
                    }
                }
                dictionary["Parent"] = rootReference;
                kids.Add(page.MakeIndirect());
            }
            foreach (string key in InheritableKeys)
                root.Remove(key);
            root["Kids"] = kids;
            root["Count"] = new PdfIntegerNumber(_pages.Count);
            _isChanged = false;
        }
    }
}
