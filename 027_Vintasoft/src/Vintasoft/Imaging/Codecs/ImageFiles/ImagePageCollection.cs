using System;
using System.Collections;
using System.Collections.Generic;

namespace Vintasoft.Imaging.Codecs.ImageFiles
{
    /// <summary>
    /// Represents a collection of image pages.
    /// </summary>
    /// <typeparam name="T">Type of image page.</typeparam>
    public abstract class ImagePageCollection<T> : IList<T> where T : ImagePage
    {

        #region Fields

        /// <summary>
        /// Index of current page.
        /// </summary>
        private int currentPageIndex;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ImagePageCollection{T}"/> class.
        /// </summary>
        public ImagePageCollection()
        {
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the number of page in file.
        /// </summary>
        /// <value>Gets the number of page in file.</value>
        public abstract int Count { get; }

        /// <summary>
        /// Gets the page with the specified index.
        /// </summary>
        /// <param name="index">Index of page in file.</param>
        /// <value>Page with the specified index.</value>
        public abstract T this[int index] { get; set; }

        /// <summary>
        /// Gets a value indicating whether the <see cref="ImagePageCollection{T}"/> is read-only.
        /// </summary>
        /// <value>
        /// <b>true</b> if the <see cref="ImagePageCollection{T}"/> is read-only; otherwise, <b>false</b>.
        /// </value>
        public virtual bool IsReadOnly
        {
            get { return false; }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Gets the index of current page.
        /// </summary>
        /// <returns>Index of current page.</returns>
        internal int GetCurrentIndex()
        {
            return currentPageIndex;
        }

        /// <summary>
        /// Sets the index of current page.
        /// </summary>
        /// <param name="index">Index of current page.</param>
        internal void SetCurrentIndex(int index)
        {
            currentPageIndex = index;
        }

        #region Add

        /// <summary>
        /// Adds the specified page to the end of the <see cref="ImagePageCollection{T}"/>.
        /// </summary>
        /// <param name="page">The page to insert.</param>
        public virtual void Add(T page)
        {
            Insert(this.Count, page);
        }

        /// <summary>
        /// Adds a specified <see cref="VintasoftImage"/> to the end of the <see cref="ImagePageCollection{T}"/>.
        /// </summary>
        /// <param name="image">
        /// The <see cref="Vintasoft.Imaging.VintasoftImage"/> to add.
        /// The value cannot be null.
        /// </param>
        public void Add(VintasoftImage image)
        {
            this.Add(image, (Vintasoft.Imaging.Utils.IProgressController)null);
        }

        /// <summary>
        /// Adds a specified <see cref="VintasoftImage"/> to the end of the <see cref="ImagePageCollection{T}"/>.
        /// </summary>
        /// <param name="image">
        /// The <see cref="Vintasoft.Imaging.VintasoftImage"/> to add.
        /// The value cannot be null.
        /// </param>
        /// <param name="progressDelegate">The delegate, which controls saving progress.</param>
        public void Add(VintasoftImage image, EventHandler<ProgressEventArgs> progressDelegate)
        {
            this.Add(image, progressDelegate != null ? new Vintasoft.Imaging.Utils.SimpleProgressController(progressDelegate) : null);
        }

        /// <summary>
        /// Adds a specified <see cref="VintasoftImage"/> to the end of the <see cref="ImagePageCollection{T}"/>.
        /// </summary>
        /// <param name="image">
        /// The <see cref="Vintasoft.Imaging.VintasoftImage"/> to add.
        /// The value cannot be null.
        /// </param>
        /// <param name="progressController"><see cref="IProgressController"/> that controls
        /// the adding progress.</param>
        public virtual void Add(VintasoftImage image, Vintasoft.Imaging.Utils.IProgressController progressController)
        {
            Insert(this.Count, image, progressController);
        }

        /// <summary>
        /// Adds the pages with contents of specified image collection to the end of the <see cref="ImagePageCollection{T}"/>.
        /// </summary>
        /// <param name="images">
        /// The <see cref="Vintasoft.Imaging.ImageCollection"/> of images to add.
        /// The value cannot be null.
        /// </param>
        public void Add(ImageCollection images)
        {
            this.Add(images, (Vintasoft.Imaging.Utils.IProgressController)null);
        }

        /// <summary>
        /// Adds the pages with contents of specified image collection to the end of the <see cref="ImagePageCollection{T}"/>.
        /// </summary>
        /// <param name="images">
        /// The <see cref="Vintasoft.Imaging.ImageCollection"/> of images to add.
        /// The value cannot be null.
        /// </param>
        /// <param name="progressDelegate">The delegate, which controls saving progress.</param>
        public void Add(ImageCollection images, EventHandler<ProgressEventArgs> progressDelegate)
        {
            this.Add(images, progressDelegate != null ? new Vintasoft.Imaging.Utils.SimpleProgressController(progressDelegate) : null);
        }

        /// <summary>
        /// Adds the pages with contents of specified image collection to the end of the <see cref="ImagePageCollection{T}"/>.
        /// </summary>
        /// <param name="images">
        /// The <see cref="Vintasoft.Imaging.ImageCollection"/> of images to add.
        /// The value cannot be null.
        /// </param>
        /// <param name="progressController"><see cref="IProgressController"/> that controls
        /// the adding progress.</param>
        public virtual void Add(ImageCollection images, Vintasoft.Imaging.Utils.IProgressController progressController)
        {
            Insert(this.Count, images, progressController);
        }

        #endregion


        #region Insert

        /// <summary>
        /// Inserts a page contents of <see cref="VintasoftImage"/> into the collection at the specified index.
        /// </summary>
        /// <param name="index">The index where <paramref name="image"/> should be inserted.</param>
        /// <param name="image">
        /// The <see cref="Vintasoft.Imaging.VintasoftImage"/> to insert.
        /// The value cannot be null.
        /// </param>
        public void Insert(int index, VintasoftImage image)
        {
            Insert(index, image, (Vintasoft.Imaging.Utils.IProgressController)null);
        }

        /// <summary>
        /// Inserts a page contents of <see cref="VintasoftImage"/> into the collection at the specified index.
        /// </summary>
        /// <param name="index">The index where <paramref name="image"/> should be inserted.</param>
        /// <param name="image">
        /// The <see cref="Vintasoft.Imaging.VintasoftImage"/> to insert.
        /// The value cannot be null.
        /// </param>
        /// <param name="progressDelegate">The delegate, which controls saving progress.</param>
        public void Insert(int index, VintasoftImage image, EventHandler<ProgressEventArgs> progressDelegate)
        {
            Insert(index, image, progressDelegate != null ? new Vintasoft.Imaging.Utils.SimpleProgressController(progressDelegate) : null);
        }

        /// <summary>
        /// Inserts page contents of <see cref="ImageCollection"/> into the collection at the specified index.
        /// </summary>
        /// <param name="index">The index where <paramref name="images"/> should be inserted.</param>
        /// <param name="images">
        /// The <see cref="Vintasoft.Imaging.ImageCollection"/> to insert.
        /// The value cannot be null.
        /// </param>
        public void Insert(int index, ImageCollection images)
        {
            Insert(index, images, (Vintasoft.Imaging.Utils.IProgressController)null);
        }

        /// <summary>
        /// Inserts page contents of <see cref="ImageCollection"/> into the collection at the specified index.
        /// </summary>
        /// <param name="index">The index where <paramref name="images"/> should be inserted.</param>
        /// <param name="images">
        /// The <see cref="Vintasoft.Imaging.ImageCollection"/> to insert.
        /// The value cannot be null.
        /// </param>
        /// <param name="progressDelegate">The delegate, which controls saving progress.</param>
        public void Insert(int index, ImageCollection images, EventHandler<ProgressEventArgs> progressDelegate)
        {
            Insert(index, images, progressDelegate != null ? new Vintasoft.Imaging.Utils.SimpleProgressController(progressDelegate) : null);
        }

        #endregion

        /// <summary>
        /// Determines the index of a specific page in the <see cref="ImagePageCollection{T}"/>.
        /// </summary>
        /// <param name="page">Page to locate in the <see cref="ImagePageCollection{T}"/>.</param>
        /// <returns>
        /// The index of <paramref name="page">page</paramref> if found in the list; otherwise, -1.
        /// </returns>
        public abstract int IndexOf(T page);

        /// <summary>
        /// Determines whether the <see cref="ImagePageCollection{T}"/> contains a specific page.
        /// </summary>
        /// <param name="page">Page to locate in the <see cref="ImagePageCollection{T}"/>.</param>
        /// <returns>
        /// <b>true</b> if page is found in the <see cref="ImagePageCollection{T}"/>; otherwise, <b>false</b>.
        /// </returns>
        public abstract bool Contains(T page);

        /// <summary>
        /// Inserts a page into the <see cref="ImagePageCollection{T}"/> at the specified index.
        /// </summary>
        /// <param name="index">The index where <paramref name="page">page</paramref> should be inserted.</param>
        /// <param name="page">Page to insert.</param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="index"/> is not a valid index in the <see cref="ImagePageCollection{T}"/>.
        /// </exception>
        public abstract void Insert(int index, T page);

        /// <summary>
        /// Inserts a page contents of <see cref="VintasoftImage"/> into the collection at the specified index.
        /// </summary>
        /// <param name="index">The index where <paramref name="image"/> should be inserted.</param>
        /// <param name="image">
        /// The <see cref="Vintasoft.Imaging.VintasoftImage"/> to insert.
        /// The value cannot be null.
        /// </param>
        /// <param name="progressController"><see cref="IProgressController"/> that controls
        /// the inserting progress.</param>
        public abstract void Insert(int index, VintasoftImage image, Vintasoft.Imaging.Utils.IProgressController progressController);

        /// <summary>
        /// Inserts page contents of <see cref="ImageCollection"/> into the collection at the specified index.
        /// </summary>
        /// <param name="index">The index where <paramref name="images"/> should be inserted.</param>
        /// <param name="images">
        /// The <see cref="Vintasoft.Imaging.ImageCollection"/> to insert.
        /// The value cannot be null.
        /// </param>
        /// <param name="progressController"><see cref="IProgressController"/> that controls
        /// the inserting progress.</param>
        public abstract void Insert(int index, ImageCollection images, Vintasoft.Imaging.Utils.IProgressController progressController);

        /// <summary>
        /// Copies the <see cref="ImagePageCollection{T}"/> elements to a one-dimensional array
        /// at the specified index.
        /// </summary>
        /// <param name="array">
        /// The one-dimensional array that is the destination of the elements copied from
        /// <see cref="ImagePageCollection{T}"/>. The array must have zero-based indexing.
        /// </param>
        /// <param name="arrayIndex">The zero-based index in <paramref name="array"/> at which copying begins.</param>
        public abstract void CopyTo(T[] array, int arrayIndex);

        /// <summary>
        /// Removes the specified page from the collection.
        /// </summary>
        /// <param name="page">Page from the collection.</param>
        /// <returns>
        /// true if page is successfully found and removed; 
        /// otherwise, false. This method returns false if page 
        /// is not found in the collection.
        /// </returns>
        public abstract bool Remove(T page);

        /// <summary>
        /// Removes the page at the specified index.
        /// </summary>
        /// <param name="index">Index of page that should be removed.</param>
        public abstract void RemoveAt(int index);

        /// <summary>
        /// Removes the specified count pages from the collection at the specified index.
        /// </summary>
        /// <param name="index">Index of page from the collection that should be removed.</param>
        /// <param name="count">The count of pages to remove.</param>
        public abstract void RemoveAt(int index, int count);

        /// <summary>
        /// Removes all pages from the <see cref="ImagePageCollection{T}"/>.
        /// </summary>
        public abstract void Clear();

        /// <summary>
        /// Converts an <see cref="ImagePageCollection{T}"/> to a typed array.
        /// </summary>
        /// <returns>An array of elements that is copied.</returns>
        public virtual T[] ToArray()
        {
            T[] pages = new T[Count];
            this.CopyTo(pages, 0);
            return pages;
        }

        /// <summary>
        /// Returns an enumerator that iterates through the <see cref="ImagePageCollection{T}"/>.
        /// </summary>
        /// <returns>
        /// An enumerator for <see cref="ImagePageCollection{T}"/>.
        /// </returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        /// <summary>
        /// Returns an enumerator that iterates through the <see cref="ImagePageCollection{T}"/>.
        /// </summary>
        /// <returns>
        /// An enumerator for <see cref="ImagePageCollection{T}"/>.
        /// </returns>
        public abstract IEnumerator<T> GetEnumerator();

        #endregion
    }
}
