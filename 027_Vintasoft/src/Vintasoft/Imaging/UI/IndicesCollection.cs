using System;
using System.Collections.Generic;

namespace Vintasoft.Imaging.UI
{
    /// <summary>
    /// The indices of the selected thumbnails of a <see cref="ThumbnailViewer"/>, kept in ascending order.
    /// </summary>
    public class IndicesCollection
    {
        List<int> indices = new List<int>();

        /// <summary>
        /// Gets the count of indices.
        /// </summary>
        public int Count
        {
            get { lock (indices) return indices.Count; }
        }

        /// <summary>
        /// Returns whether the collection holds the index.
        /// </summary>
        public bool Contains(int index)
        {
            lock (indices)
                return indices.BinarySearch(index) >= 0;
        }

        /// <summary>
        /// Copies the indices, in ascending order, to the array.
        /// </summary>
        public void CopyTo(int[] array)
        {
            lock (indices)
                indices.CopyTo(array);
        }

        /// <summary>
        /// Returns the indices in ascending order.
        /// </summary>
        public int[] ToArray()
        {
            lock (indices)
                return indices.ToArray();
        }

        /// <summary>
        /// Adds or removes an index; returns whether the collection changed. Changed is raised only when
        /// <paramref name="notify"/> is true.
        /// </summary>
        internal bool Set(int index, bool selected, bool notify)
        {
            bool changed;
            lock (indices)
            {
                int position = indices.BinarySearch(index);
                changed = (position >= 0) != selected;
                if (selected && position < 0)
                    indices.Insert(~position, index);
                else if (!selected && position >= 0)
                    indices.RemoveAt(position);
            }
            if (changed && notify)
                OnChanged();
            return changed;
        }

        /// <summary>
        /// Replaces the indices.
        /// </summary>
        internal void Reset(IEnumerable<int> newIndices)
        {
            lock (indices)
            {
                indices.Clear();
                indices.AddRange(newIndices);
                indices.Sort();
            }
            OnChanged();
        }

        /// <summary>
        /// Raises the <see cref="Changed"/> event.
        /// </summary>
        internal void OnChanged()
        {
            if (Changed != null)
                Changed(this, EventArgs.Empty);
        }

        /// <summary>
        /// Occurs when the indices are changed.
        /// </summary>
        public event EventHandler Changed;
    }
}
