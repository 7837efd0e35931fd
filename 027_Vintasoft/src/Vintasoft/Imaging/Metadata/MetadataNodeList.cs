using System;
using System.Collections.Generic;

namespace Vintasoft.Imaging.Metadata
{
    /// <summary>
    /// Represents a list of MetadataNode objects.
    /// </summary>
    public class MetadataNodeList : IList<MetadataNode>
    {
        #region Fields

        /// <summary>
        /// The owner gets every added or inserted node as its owner, and it receives the change
        /// notifications.
        /// </summary>
        MetadataNode _owner;

        /// <summary>
        /// A list items.
        /// </summary>
        List<MetadataNode> _items;

        #endregion



        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="MetadataNodeList"/> class.
        /// </summary>
        /// <param name="parent">The owner tag.</param>
        public MetadataNodeList(MetadataNode parent)
        {
            _owner = parent;
            _items = new List<MetadataNode>();
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets a value indicating whether this <see cref="MetadataNodeList"/> is read-only.
        /// </summary>
        /// 
        /// <returns>
        /// The value is always false.
        /// </returns>
        public bool IsReadOnly
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets the number of elements.
        /// </summary>
        /// 
        /// <returns>
        /// The number of elements.
        /// </returns>
        public int Count
        {
            get
            {
                return _items.Count;
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="MetadataNode"/> at the specified index.
        /// </summary>
        /// The node at the specified index.
        public MetadataNode this[int index]
        {
            get
            {
                return _items[index];
            }
            set
            {
                // Replacing an item by index is not supported; use RemoveAt followed by Insert.
                throw new NotSupportedException();
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Determines the index of a specific item node.
        /// </summary>
        /// The item node to locate.
        /// The index of node, if found; otherwise, -1.
        public int IndexOf(MetadataNode item)
        {
            // Null is rejected rather than searched for, which differs from List<T>.IndexOf.
            if (item == null)
                throw new ArgumentNullException();

            return _items.IndexOf(item);
        }

        /// <summary>
        /// Inserts a node to the <see cref="MetadataNodeList"/> at the specified index.
        /// </summary>
        /// The zero-based index at which node should be inserted.
        /// The object to insert.
        public void Insert(int index, MetadataNode item)
        {
            if (item == null)
                throw new ArgumentNullException();
            // The read-only check runs before SetOwner, so a rejected node keeps its previous
            // owner.
            if (_owner.IsReadOnly)
                throw new NotSupportedException(ExceptionMessages.MetadataNodeIsReadonly);

            // The owner is set before the node is added, so the node belongs to this owner by the
            // time the change event fires.
            item.SetOwner(_owner);
            _items.Insert(index, item);
            // Every successful change raises a change event on the owner, with
            // AffectsImageAppearance set to false.
            _owner.OnChanged(new MetadataNodeChangedEventArgs(_owner));
        }

        /// <summary>
        /// Removes the <see cref="MetadataNodeList"/> item at the specified index.
        /// </summary>
        /// The zero-based index of the item to remove.
        public void RemoveAt(int index)
        {
            if (_owner.IsReadOnly)
                throw new NotSupportedException(ExceptionMessages.MetadataNodeIsReadonly);

            _items.RemoveAt(index);
            _owner.OnChanged(new MetadataNodeChangedEventArgs(_owner));
        }

        /// <summary>
        /// Adds an item to the <see cref="MetadataNodeList"/>.
        /// </summary>
        /// The object to add to the <see cref="MetadataNodeList"/>.
        public void Add(MetadataNode item)
        {
            if (_owner.IsReadOnly)
                throw new NotSupportedException(ExceptionMessages.MetadataNodeIsReadonly);

            // Null is rejected inside AddNode. The event is raised here because AddNode itself
            // does not raise one.
            AddNode(item);
            _owner.OnChanged(new MetadataNodeChangedEventArgs(_owner));
        }

        /// <summary>
        /// Removes all items from the <see cref="MetadataNodeList"/>.
        /// </summary>
        public void Clear()
        {
            if (_owner.IsReadOnly)
                throw new NotSupportedException(ExceptionMessages.MetadataNodeIsReadonly);

            // The removed nodes keep their owner.
            _items.Clear();
            _owner.OnChanged(new MetadataNodeChangedEventArgs(_owner));
        }

        /// <summary>
        /// Determines whether the <see cref="MetadataNodeList"/> contains a specific value.
        /// </summary>
        /// 
        /// <returns>
        /// true if <paramref name="item"/> is found in the <see cref="MetadataNodeList"/>; otherwise, false.
        /// </returns>
        /// <param name="item">The object to locate in the <see cref="MetadataNodeList"/>.</param>
        public bool Contains(MetadataNode item)
        {
            if (item == null)
                throw new ArgumentNullException();

            return _items.Contains(item);
        }

        /// <summary>
        /// Copies the elements of the <see cref="MetadataNodeList"/> to an <see cref="T:System.Array"/>, starting at a particular <see cref="T:System.Array"/> index.
        /// </summary>
        /// <param name="arrayIndex">The zero-based index in <paramref name="array"/> at which copying begins.</param>
        /// <param name="array">The one-dimensional <see cref="T:System.Array"/> that is the destination of the elements copied from <see cref="MetadataNodeList"/>. The <see cref="T:System.Array"/> must have zero-based indexing.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="array"/> is null.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="arrayIndex"/> is less than 0.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// The number of elements in the source <see cref="MetadataNodeList"/> is greater than the available space from <paramref name="arrayIndex"/> to the end of the destination <paramref name="array"/>.
        /// </exception>
        public void CopyTo(MetadataNode[] array, int arrayIndex)
        {
            _items.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Removes the first occurrence of a specific object from the <see cref="MetadataNodeList"/>.
        /// </summary>
        /// 
        /// <returns>
        /// True if item is successfully removed; otherwise, false.  This method also returns false if item was not found in the <see cref="MetadataNodeList"/>.
        /// </returns>
        /// <param name="item">The object to remove from the <see cref="MetadataNodeList"/>.</param>
        public bool Remove(MetadataNode item)
        {
            if (item == null)
                throw new ArgumentNullException();

            if (_owner.IsReadOnly)
                throw new NotSupportedException(ExceptionMessages.MetadataNodeIsReadonly);

            // The change event is raised even when the item was not in the list.
            bool success = _items.Remove(item);
            _owner.OnChanged(new MetadataNodeChangedEventArgs(_owner));
            return success;
        }

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// 
        /// <returns>
        /// A <see cref="T:System.Collections.Generic.IEnumerator`1"/> that can be used to iterate through the collection.
        /// </returns>
        public IEnumerator<MetadataNode> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// </summary>
        /// 
        /// <returns>
        /// An <see cref="T:System.Collections.IEnumerator"/> object that can be used to iterate through the collection.
        /// </returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        /// <summary>
        /// Adds an item to the <see cref="MetadataNodeList"/> without raising the change notification.
        /// </summary>
        /// The object to add to the <see cref="MetadataNodeList"/>.
        internal void AddNode(MetadataNode item)
        {
            // AddNode skips the read-only check and the change event, so it can fill a list
            // without notifications.
            if (item == null)
                throw new ArgumentNullException();
            item.SetOwner(_owner);
            _items.Add(item);
        }
        #endregion
    }
}
