using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using ColorConversion;

namespace Vintasoft.Imaging.Codecs.ImageFiles.Tiff
{
    /// <summary>
    /// Collection of tags, that defines a specific type of information about the image.
    /// </summary>
    /// <remarks>
    /// You can obtain an instance of this class via the <see cref="TiffImageFileDirectory.Tags"/> 
    /// property of a TIFF image file directory.
    /// </remarks>
    public sealed class TiffTagCollection : IList<TiffTag>
    {

        #region Fields

        /// <summary>
        /// List of tags.
        /// </summary>
        List<TiffTag> items;

        /// <summary>
        /// Determines whether collection is changed.
        /// </summary>
        bool isChanged;

        /// <summary>
        /// File's index, where tags placed.
        /// </summary>
        int fileIndex;

        /// <summary>
        /// Occurs when this collection is changing.
        /// </summary>
        EventHandler onChanging;

        /// <summary>
        /// Occurs when this collection is changed.
        /// </summary>
        EventHandler onChanged;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TiffTagCollection"/> class.
        /// </summary>
        public TiffTagCollection()
        {
            items = new List<TiffTag>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TiffTagCollection"/> class.
        /// </summary>
        /// <param name="other">
        /// Collection of tags, which will be copied to new collection.
        /// </param>
        internal TiffTagCollection(TiffTagCollection other)
        {
            // A copied collection starts as changed.
            isChanged = true;
            items = new List<TiffTag>();
            for (int i = 0; i < other.Count; i++)
            {
                // Tags that fail to read are dropped silently, so the copy may hold fewer tags
                // than the original.
                try
                {
                    items.Add(new TiffTag(other[i]));
                }
                catch (TiffFileException)
                {
                }
            }
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the number of elements contained in collection.
        /// </summary>
        /// <returns>Returns the number of elements contained in collection.</returns>
        public int Count
        {
            get
            {
                return items.Count;
            }
        }

        /// <summary>
        /// Gets value indicating whether this collection is read-only.
        /// </summary>
        /// <returns>
        /// Returns <b>true</b> if this collection is read-only;
        /// otherwise, <b>false</b>.
        /// </returns>
        public bool IsReadOnly
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets a tag with the specified index.
        /// </summary>
        /// <param name="index">Index of tag.</param>
        /// <returns>Tag with the specified index.</returns>
        public TiffTag this[int index]
        {
            get
            {
                // Only a negative index is checked here; an index equal to Count falls to the
                // list, which throws its own ArgumentOutOfRangeException.
                if ((index < 0) || (index > items.Count))
                    throw new ArgumentOutOfRangeException();

                return items[index];
            }
            set
            {
                // Replacing by index is not supported; use Remove and Insert.
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Gets value indicating whether collection is changed.
        /// </summary>
        public bool IsChanged 
        {
            get
            {
                return isChanged;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Returns the file index, where tags placed.
        /// </summary>
        /// <returns>
        /// The file index, where tags placed.
        /// </returns>
        internal int GetFileIndex()
        {
            return fileIndex;
        }

        /// <summary>
        /// Sets the file index, where tags placed.
        /// </summary>
        /// <param name="value">The file index, where tags placed.</param>
        internal void SetCachedIndex(int value)
        {
            fileIndex = value;
        }

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>An enumerator that can be used to iterate through the collection.</returns>
        public IEnumerator<TiffTag> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        /// <summary>
        /// Determines the index of a specific item in the collection.
        /// </summary>
        /// <param name="item">The object to locate in the collection.</param>
        /// <returns>the index of item if found in the collection; otherwise, -1.</returns>
        public int IndexOf(TiffTag item)
        {
            int result;
            // Items are matched by id only, not by reference, so a different tag with the same id
            // counts as found.
            Find(item.Id, out result);
            return result;
        }

        /// <summary>
        /// Determines whether the collection contains a specific value.
        /// </summary>
        /// <param name="item">The object to locate in the collection.</param>
        /// <returns><b>true</b> if item is found in the collection; otherwise, <b>false</b>.</returns>
        public bool Contains(TiffTag item)
        {
            return (this.IndexOf(item) != -1);
        }

        /// <summary>
        /// Adds a specific data with specific id into collection.
        /// </summary>
        /// <param name="id">Id of added data.</param>
        /// <param name="data">Item to add to the collection.</param>
        [CLSCompliant(false)]
        public void Add(TiffTagId id, object data)
        {
            Add((ushort)id, data);
        }

        /// <summary>
        /// Adds a specific data with specific id into collection.
        /// </summary>
        /// <param name="id">Id of added data.</param>
        /// <param name="data">Item to add to the collection.</param>
        [CLSCompliant(false)]
        public void Add(ExifTagId id, object data)
        {
            Add((ushort)id, data);
        }

        /// <summary>
        /// Adds a specific data with specific id into collection.
        /// </summary>
        /// <param name="id">Id of added data.</param>
        /// <param name="data">Item to add to the collection.</param>
        [CLSCompliant(false)]
        public void Add(ushort id, object data)
        {
            Insert(items.Count, id, data);
        }

        /// <summary>
        /// Adds a specific tag into collection.
        /// </summary>
        /// <param name="tag">Item to add to the collection.</param>
        public void Add(TiffTag tag)
        {
            Insert(items.Count, tag);
        }

        /// <summary>
        /// Inserts a specific data with specific id into collection at specific index.
        /// </summary>
        /// <param name="index">Index on which data must be insert in collection.</param>
        /// <param name="id">Id of inserted data.</param>
        /// <param name="data">Item to insert to the collection. Cannot be null.</param>
        /// <exception cref="System.ArgumentNullException">
        /// data is null.
        /// </exception>
        /// <exception cref="Vintasoft.Imaging.ImageFiles.Tiff.TiffFileException">
        /// Tag with the specified id already exists in collection.
        /// </exception>
        [CLSCompliant(false)]
        public void Insert(int index, TiffTagId id, object data)
        {
            Insert(index, (ushort)id, data);
        }

        /// <summary>
        /// Inserts a specific data with specific id into collection at specific index.
        /// </summary>
        /// <param name="index">Index on which data must be insert in collection.</param>
        /// <param name="id">Id of inserted data.</param>
        /// <param name="data">Item to insert to the collection. Cannot be null.</param>
        /// <exception cref="System.ArgumentNullException">
        /// data is null.
        /// </exception>
        /// <exception cref="Vintasoft.Imaging.ImageFiles.Tiff.TiffFileException">
        /// Tag with the specified id already exists in collection.
        /// </exception>
        [CLSCompliant(false)]
        public void Insert(int index, ushort id, object data)
        {
            if (data == null)
                throw new ArgumentNullException(StringTable.DataParameterName());

            // The data is first wrapped in a tag with no source, then copied, so the stored tag
            // owns a deep copy of its value.
            TiffTag virtualTag = new TiffTag(id, data);
            TiffTag tag = new TiffTag(virtualTag);
            this.Insert(index, tag);
        }

        /// <summary>
        /// Inserts a specific tag into collection at specific index.
        /// </summary>
        /// <param name="index">Index on which tag must be insert in collection.</param>
        /// <param name="tag">Item to insert to the collection. Cannot be null.</param>
        /// <exception cref="System.ArgumentNullException">
        /// tag is null.
        /// </exception>
        /// <exception cref="Vintasoft.Imaging.ImageFiles.Tiff.TiffFileException">
        /// Tag with the specified id already exists in collection.
        /// </exception>
        public void Insert(int index, TiffTag tag)
        {
            if (tag == null)
                throw new ArgumentNullException(StringTable.TagParameterName());

            // A tag tied to a file is copied before insertion, so the collection never holds a tag
            // owned by another directory.
            if (!tag.IsVirtual)
                tag = new TiffTag(tag);

            // Ids must be unique in the collection; a duplicate throws before any change event
            // fires.
            if (Find(tag.Id) != null)
                throw new TiffFileException(string.Format(StringTable.TagAlreadyExists(), tag.Id));

            OnChanging(EventArgs.Empty);

            items.Insert(index, tag);

            // Tag changes are forwarded so editing a tag's data marks the collection as changed.
            tag.Changed += new EventHandler<ImageFileBlockSourceInfoChangedEventArgs>(tag_Changed);

            OnChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Removes the specific tag from collection.
        /// </summary>
        /// <param name="tag">Item to remove from the collection.</param>
        /// <returns>
        /// true if tagId was successfully removed from the collection; otherwise, false.
        /// </returns>
        public bool Remove(TiffTag tag)
        {
            int index;
            tag = Find(tag.Id, out index);

            if (tag == null)
                return false;

            // Read-only tags are never removed; this overload reports false instead of throwing.
            if (tag.IsReadOnly)
                return false;

            RemoveAt(index);
            return true;
        }

        /// <summary>
        /// Removes tag with the specific id from collection.
        /// </summary>
        /// <param name="tagId">Id of tag to remove from the collection.</param>
        /// <exception cref="Vintasoft.Imaging.ImageFiles.Tiff.TiffFileException">
        /// Collection does not contain tag with such id.
        /// </exception>
        /// <exception cref="Vintasoft.Imaging.ImageFiles.Tiff.TiffFileException">
        /// Tag with such id is read-only.
        /// </exception>
        [CLSCompliant(false)]
        public void Remove(ushort tagId)
        {
            int index;
            TiffTag tag = Find(tagId, out index);
            if (tag == null)
                throw new TiffFileException(string.Format(StringTable.TagNotFound(), tagId));

            if (tag.IsReadOnly)
                throw new TiffFileException(string.Format(StringTable.TagIsReadOnly(), tagId));

            RemoveAt(index);
        }

        /// <summary>
        /// Removes tag with the specific id from a collection.
        /// </summary>
        /// <param name="tagId">Id of tag to remove from the collection.</param>
        /// <exception cref="Vintasoft.Imaging.ImageFiles.Tiff.TiffFileException">
        /// Collection does not contain tag with such id.
        /// </exception>
        /// <exception cref="Vintasoft.Imaging.ImageFiles.Tiff.TiffFileException">
        /// Tag with such id is read-only.
        /// </exception>
        [CLSCompliant(false)]
        public void Remove(TiffTagId tagId)
        {
            Remove((ushort)tagId);
        }

        /// <summary>
        /// Removes tag with the specific id from a collection.
        /// </summary>
        /// <param name="tagId">Id of tag to remove from the collection.</param>
        /// <exception cref="Vintasoft.Imaging.ImageFiles.Tiff.TiffFileException">
        /// Collection does not contain tag with such id.
        /// </exception>
        /// <exception cref="Vintasoft.Imaging.ImageFiles.Tiff.TiffFileException">
        /// Tag with such id is read-only.
        /// </exception>
        [CLSCompliant(false)]
        public void Remove(ExifTagId tagId)
        {
            Remove((ushort)tagId);
        }

        /// <summary>
        /// Removes tag with specific index from a collection.
        /// </summary>
        /// <param name="index">Index of tag to remove from the collection.</param>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// index is not a valid index.
        /// </exception>
        /// <exception cref="Vintasoft.Imaging.ImageFiles.Tiff.TiffFileException">
        /// Tag with such index is read-only.
        /// </exception>
        public void RemoveAt(int index)
        {
            if ((index < 0) || (index >= items.Count))
                throw new ArgumentOutOfRangeException(StringTable.IndexParameterName());

            TiffTag tag = items[index];
            // The read-only check comes before the changing event, so no event fires for a refused
            // removal.
            if (tag.IsReadOnly)
                throw new TiffFileException(string.Format(StringTable.TagIsReadOnly(), tag.Id));

            OnChanging(EventArgs.Empty);
            items.RemoveAt(index);
            OnChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Removes all items from collection.
        /// </summary>
        public void Clear()
        {
            // The changing event fires before the read-only check, so a refused clear raises
            // Changing without Changed and removes nothing.
            OnChanging(EventArgs.Empty);
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].IsReadOnly)
                    throw new TiffFileException(StringTable.CollectionContainsReadOnlyTags());
            }
            items.Clear();
            OnChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Copies all elements of collection to an array, stating at sepcific array index.
        /// </summary>
        /// <param name="array">The array.</param>
        /// <param name="arrayIndex">Index of the array.</param>
        public void CopyTo(TiffTag[] array, int arrayIndex)
        {
            items.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Searches tag with specific id in collection.
        /// </summary>
        /// <param name="tagId">Id of tag.</param>
        /// <returns>
        /// Tag with specific id, if tag has been found
        /// or <b>null</b> if tag with specific id has not been found.
        /// </returns>
        [CLSCompliant(false)]
        public TiffTag Find(ushort tagId)
        {
            int index;
            return Find(tagId, out index);
        }

        /// <summary>
        /// Searches tag with specific id in collection.
        /// </summary>
        /// <param name="tagId">Id of tag.</param>
        /// <returns>
        /// Tag with specific id, if tag has been found
        /// or <b>null</b> if tag with specific id has not been found.
        /// </returns>
        [CLSCompliant(false)]
        public TiffTag Find(TiffTagId tagId)
        {
            return Find((ushort)tagId);
        }

        /// <summary>
        /// Searches tag with specific id in collection.
        /// </summary>
        /// <param name="tagId">Id of tag.</param>
        /// <returns>
        /// Tag with specific id, if tag has been found
        /// or <b>null</b> if tag with specific id has not been found.
        /// </returns>
        [CLSCompliant(false)]
        public TiffTag Find(ExifTagId tagId)
        {
            return Find((ushort)tagId);
        }

        /// <summary>
        /// Searches tag with specific id in collection.
        /// </summary>
        /// <param name="tagId">Id of tag.</param>
        /// <returns>
        /// Tag with specific id, if tag has been found
        /// or <b>null</b> if tag with specific id has not been found.
        /// </returns>
        [CLSCompliant(false)]
        public TiffTag Find(GpsTagId tagId)
        {
            return Find((ushort)tagId);
        }

        #endregion



        #region Internal methods

        /// <summary>
        /// Adds the tag without raising change events.
        /// </summary>
        /// <param name="tag">The tag.</param>
        internal void AddTag(TiffTag tag)
        {
            // Used while loading; it skips the duplicate check and does not set isChanged.
            items.Add(tag);
            tag.Changed += new EventHandler<ImageFileBlockSourceInfoChangedEventArgs>(tag_Changed);
        }

        /// <summary>
        /// Removes the specified tag without raising change events.
        /// </summary>
        /// <param name="tag">The tag.</param>
        internal bool RemoveTagInternal(TiffTag tag)
        {
            // Removes by id without the read-only check or change events.
            int index;
            tag = Find(tag.Id, out index);

            if (tag == null)
            {
                return false;
            }

            items.RemoveAt(index);

            return true;
        }

        /// <summary>
        /// Sorts tags in this collection.
        /// </summary>
        internal void SortTags()
        {
            OnChanging(EventArgs.Empty);
            // The sort uses the tag's IComparable, ordering by ascending id.
            items.Sort();
            OnChanged(EventArgs.Empty);
        }

        #endregion



        #region Private methods

        /// <summary>
        /// Searchs specified tagId in collection.
        /// </summary>
        /// <param name="tagId">Tag id for searching.</param>
        /// <param name="index">Index of the tag.</param>
        /// <returns>Tag with specified tagId, if tag has been founded, otherwise null.</returns>
        TiffTag Find(ushort tagId, out int index)
        {
            index = -1;

            for (int i = 0; i < items.Count; i++)
            {
                // A tag whose entry cannot be parsed is skipped, so the search goes on past
                // unreadable tags.
                try
                {
                    if (items[i].Id == tagId)
                    {
                        index = i;
                        return items[i];
                    }
                }
                catch (TiffFileException)
                {
                } 
            }

            return null;
        }

        #endregion



        #region Explicit interface implementation

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #endregion



        #region Events

        /// <summary>
        /// Occurs when this collection is changing.
        /// </summary>
        public event EventHandler Changing
        {
            add
            {
                EventHandler prevHandler;
                EventHandler newHandler;
                // The handler list is swapped with compare-and-exchange, retrying until no other
                // thread changed it in between, so adds and removes from several threads are not
                // lost.
                do
                {
                    prevHandler = this.onChanging;
                    newHandler = (EventHandler)Delegate.Combine(prevHandler, value);
                } while (Interlocked.CompareExchange(ref this.onChanging, newHandler, prevHandler) != prevHandler);
            }
            remove
            {
                EventHandler prevHandler;
                EventHandler newHandler;
                do
                {
                    prevHandler = this.onChanging;
                    newHandler = (EventHandler)Delegate.Remove(prevHandler, value);
                } while (Interlocked.CompareExchange(ref this.onChanging, newHandler, prevHandler) != prevHandler);
            }
        }

        /// <summary>
        /// Occurs when this collection is changed.
        /// </summary>
        public event EventHandler Changed
        {
            add
            {
                EventHandler prevHandler;
                EventHandler newHandler;
                do
                {
                    prevHandler = this.onChanged;
                    newHandler = (EventHandler)Delegate.Combine(prevHandler, value);
                } while (Interlocked.CompareExchange(ref this.onChanged, newHandler, prevHandler) != prevHandler);
            }
            remove
            {
                EventHandler prevHandler;
                EventHandler newHandler;
                do
                {
                    prevHandler = this.onChanged;
                    newHandler = (EventHandler)Delegate.Remove(prevHandler, value);
                } while (Interlocked.CompareExchange(ref this.onChanged, newHandler, prevHandler) != prevHandler);
            }
        }

        #endregion



        #region Event handlers

        /// <summary>
        /// Collection is changing.
        /// </summary>
        /// <param name="e">Arguments.</param>
        void OnChanging(EventArgs e)
        {
            if (onChanging != null)
                onChanging(this, e);
        }

        /// <summary>
        /// Collection is changed.
        /// </summary>
        /// <param name="e">Arguments.</param>
        void OnChanged(EventArgs e)
        {
            // isChanged is set before the handlers run, so a handler already sees the collection
            // as changed.
            isChanged = true;

            if (onChanged != null)
                onChanged(this, e);
        }

        /// <summary>
        /// Tag has been changed.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Arguments.</param>
        void tag_Changed(object sender, ImageFileBlockSourceInfoChangedEventArgs e)
        {
            OnChanged(e);
        }

        #endregion

    }
}
