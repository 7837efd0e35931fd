using System.Collections;
using System.Collections.Generic;

using App.Text;
using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree
{
    /// <summary>
    /// A list of tree nodes kept in a PDF array: each item of the array is wrapped by a node that
    /// the factory makes on first use.
    /// </summary>
    public class PdfTreeNodeList<T> : IList<T> where T : PdfTreeNodeBase
    {
        PdfDocument _document;

        PdfArray _array;

        PdfTreeNodeBase _parent;

        TreeNodeFactory _factory;

        List<T> _nodes = new List<T>();

        internal PdfTreeNodeList(PdfDocument document, PdfBasicObject array, PdfTreeNodeBase parent, TreeNodeFactory factory)
        {
            _document = document;
            _array = PdfBasicObject.Extract(array) as PdfArray ?? new PdfArray(document);
            _parent = parent;
            _factory = factory;
            for (int i = 0; i < _array.Count; i++)
                _nodes.Add(null);
        }

        /// <summary>
        /// Gets the item count.
        /// </summary>
        public int Count
        {
            get { return _array.Count; }
        }

        /// <summary>
        /// Gets a value indicating whether the list is read-only (it is not).
        /// </summary>
        public bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Gets or sets the node at an index.
        /// </summary>
        public T this[int index]
        {
            get
            {
                if (_nodes[index] == null)
                    _nodes[index] = (T)_factory.CreateNode(_document, _array[index], _parent);
                return _nodes[index];
            }
            set
            {
                _array[index] = value.MakeIndirect();
                _nodes[index] = value;
            }
        }

        /// <summary>
        /// Adds a node (its object is made indirect).
        /// </summary>
        public void Add(T node)
        {
            _array.Add(node.MakeIndirect());
            _nodes.Add(node);
        }

        /// <summary>
        /// Inserts a node at an index (its object is made indirect).
        /// </summary>
        public void Insert(int index, T node)
        {
            _array.Insert(index, node.MakeIndirect());
            _nodes.Insert(index, node);
        }

        /// <summary>
        /// Returns the index of a node, or -1.
        /// </summary>
        public int IndexOf(T node)
        {
            for (int i = 0; i < Count; i++)
                if (EqualityComparer<T>.Default.Equals(this[i], node))
                    return i;
            return -1;
        }

        /// <summary>
        /// Determines whether the list holds a node.
        /// </summary>
        public bool Contains(T node)
        {
            return IndexOf(node) >= 0;
        }

        /// <summary>
        /// Removes a node.
        /// </summary>
        public bool Remove(T node)
        {
            int index = IndexOf(node);
            if (index < 0)
                return false;
            RemoveAt(index);
            return true;
        }

        /// <summary>
        /// Removes all nodes.
        /// </summary>
        public void Clear()
        {
            while (_array.Count > 0)
                _array.RemoveAt(_array.Count - 1);
            _nodes.Clear();
        }

        /// <summary>
        /// Copies the nodes to an array.
        /// </summary>
        public void CopyTo(T[] array, int arrayIndex)
        {
            for (int i = 0; i < Count; i++)
                array[arrayIndex + i] = this[i];
        }

        /// <summary>
        /// Removes the node at an index.
        /// </summary>
        public void RemoveAt(int index)
        {
            _array.RemoveAt(index);
            _nodes.RemoveAt(index);
        }

        /// <summary>
        /// Returns an enumerator of the nodes.
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        {
            for (int i = 0; i < Count; i++)
                yield return this[i];
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
