using System;
using System.Collections;
using System.Collections.Generic;

namespace Vintasoft.Imaging.Annotation
{
    /// <summary>
    /// Represents the method that handles a change of a collection.
    /// </summary>
    public delegate void CollectionChangeEventHandler<T>(object sender, CollectionChangeEventArgs<T> e);

    /// <summary>
    /// An ordered collection of annotations (the annotations of one image, or the items of a group);
    /// reports every change through <see cref="Changed"/>.
    /// </summary>
    [Serializable]
    public partial class AnnotationDataCollection : IEnumerable<AnnotationData>, ICloneable
    {

        #region Fields

        List<AnnotationData> _items = new List<AnnotationData>();

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AnnotationDataCollection"/> class.
        /// </summary>
        public AnnotationDataCollection()
        {
        }

        #endregion



        #region Properties

        /// <summary>Gets the number of annotations.</summary>
        public int Count
        {
            get { return _items.Count; }
        }

        /// <summary>Gets or sets the annotation at <paramref name="index"/>.</summary>
        public AnnotationData this[int index]
        {
            get { return _items[index]; }
            set
            {
                AnnotationData oldValue = _items[index];
                if (oldValue == value)
                    return;
                _items[index] = value;
                OnChanged(CollectionChangeEventArgs<AnnotationData>.CreateSetItemEventArgs(index, oldValue, value));
            }
        }

        #endregion



        #region Events

        /// <summary>
        /// Occurs when the collection has changed.
        /// </summary>
        [field: NonSerialized]
        public event CollectionChangeEventHandler<AnnotationData> Changed;

        #endregion



        #region Methods

        /// <summary>Adds an annotation at the end.</summary>
        public void Add(AnnotationData item)
        {
            Insert(_items.Count, item);
        }

        /// <summary>Adds annotations at the end.</summary>
        public void AddRange(AnnotationData[] items)
        {
            for (int i = 0; i < items.Length; i++)
                Add(items[i]);
        }

        /// <summary>Inserts an annotation at <paramref name="index"/>.</summary>
        public void Insert(int index, AnnotationData item)
        {
            _items.Insert(index, item);
            OnChanged(CollectionChangeEventArgs<AnnotationData>.CreateInsertItemEventArgs(index, item));
        }

        /// <summary>Removes the annotation at <paramref name="index"/>.</summary>
        public void RemoveAt(int index)
        {
            AnnotationData item = _items[index];
            _items.RemoveAt(index);
            OnChanged(CollectionChangeEventArgs<AnnotationData>.CreateRemoveItemEventArgs(index, item));
        }

        /// <summary>Returns the index of an annotation, or -1.</summary>
        public int IndexOf(AnnotationData item)
        {
            return _items.IndexOf(item);
        }

        /// <summary>Returns whether the collection holds an annotation.</summary>
        public bool Contains(AnnotationData item)
        {
            return _items.Contains(item);
        }

        /// <summary>Removes all annotations.</summary>
        public void Clear()
        {
            _items.Clear();
            OnChanged(CollectionChangeEventArgs<AnnotationData>.Clear);
        }

        /// <summary>Removes all annotations and disposes them.</summary>
        public void ClearAndDisposeItems()
        {
            AnnotationData[] items = _items.ToArray();
            Clear();
            for (int i = 0; i < items.Length; i++)
                items[i].Dispose();
        }

        /// <summary>Returns the annotations as an array.</summary>
        public AnnotationData[] ToArray()
        {
            return _items.ToArray();
        }

        /// <summary>Creates a collection of copies of the annotations.</summary>
        public object Clone()
        {
            AnnotationDataCollection result = new AnnotationDataCollection();
            for (int i = 0; i < _items.Count; i++)
                result._items.Add((AnnotationData)_items[i].Clone());
            return result;
        }

        /// <summary>Returns an enumerator of the annotations.</summary>
        public IEnumerator<AnnotationData> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        /// <summary>Raises the <see cref="Changed"/> event.</summary>
        protected virtual void OnChanged(CollectionChangeEventArgs<AnnotationData> e)
        {
            if (Changed != null)
                Changed(this, e);
        }

        #endregion

    }
}
