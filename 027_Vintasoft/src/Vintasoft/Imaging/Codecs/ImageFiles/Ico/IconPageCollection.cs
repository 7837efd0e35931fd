using System;
using System.Collections.Generic;
using System.Collections;



using Vintasoft.Imaging.Metadata;
using Vintasoft.Imaging.Codecs.ImageFiles.Bmp;
using Vintasoft.Imaging.Codecs.ImageFiles.Ico;
using Vintasoft.Imaging.Codecs.ImageFiles.Png;
using Vintasoft.Imaging.Utils;

namespace Vintasoft.Imaging.Codecs.ImageFiles.Ico
{
	/// <summary>
	/// Encapsulates a stream of icon image pages.
	/// </summary>
	public class IconPageCollection : ImagePageCollection<IconPage>
	{

		#region Constants

		const IconCompression DEFAULT_COMPRESSION_FOR_INSERTED_PAGE = IconCompression.Bmp;

		#endregion



		#region Fields

		List<IconPage> pages = null;


		#endregion



		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="IconPageCollection"/> class.
		/// </summary>
		internal IconPageCollection()
		{
            pages = new List<IconPage>();
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the number of elements contained in the <see cref="IconPageCollection"/>.
        /// </summary>
        /// <value>
        /// Number of elements contained in the <see cref="IconPageCollection"/>.
        /// </value>
        public override Int32 Count
		{
			get
			{
                return pages.Count;
			}
		}


		/// <summary>
		/// Gets or sets the page at the specified index.
		/// </summary>
		/// <value>
		/// The page at the specified index.
		/// </value>
		public override IconPage this[int index]
		{
            get
            {
                return pages[index];
            }
			set
			{
			    if (value == null)
                    throw new ArgumentNullException(
                        CultureHelper.StringTable.ktk());

                // Only a different instance is replaced; assigning the page already at this index
                // leaves the collection untouched.
                if (pages[index] != value)
				{
					// Removing first lets RemoveAt release a virtual page before the new one takes
					// its slot. Insert then stores a copy of value, so value itself never ends up
					// in the collection.
					this.RemoveAt(index);

					this.Insert(index, value);
				}
			}
		}

		#endregion



        #region Methods

        #region PUBLIC

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>
        /// An <see cref="System.Collections.Generic.IEnumerator&lt;IconPage&gt;"/> 
        /// that can be used to iterate through the collection.
        /// </returns>
        public override IEnumerator<IconPage> GetEnumerator()
		{
			return pages.GetEnumerator();
		}


		/// <summary>
		/// Determines the index of a specific page in the <see cref="IconPageCollection"/>.
		/// </summary>
		/// <param name="item">
		/// The page to locate in the <see cref="IconPageCollection"/>.
		/// </param>
		/// <returns>
		/// The index of <c>item</c> if found in the list; otherwise, -1.
		/// </returns>
		public override int IndexOf(IconPage item)
		{
			return pages.IndexOf(item);
		}


		/// <summary>
		/// Determines whether the <see cref="IconPageCollection"/> contains a specific value.
		/// </summary>
		/// <param name="item">
		/// The page to locate in the <see cref="IconPageCollection"/>.
		/// </param>
		/// <returns>
		/// <b>True</b> if the <see cref="IconPageCollection"/> contains the value; otherwise, <b>false</b>.
		/// </returns>
		public override bool Contains(IconPage item)
		{
			return pages.Contains(item);
		}


		/// <summary>
		/// Adds a clone of image page to the end of the <see cref="IconPageCollection"/>.
		/// </summary>
		/// <param name="page">The <see cref="IconPage"/> to be added to the end of the
		/// <see cref="IconPageCollection"/>.
		/// </param>
		public override void Add(IconPage page)
		{
			if (page == null)
				throw new ArgumentNullException(
					CultureHelper.StringTable.lmo());

			// A copy is stored, so the caller's page stays separate from the collection. Contains
			// and IndexOf on the passed page will therefore return false and -1 afterwards.
			pages.Add(new IconPage(page));
		}

		/// <summary>
		/// Adds the specified image into the end of collection.
		/// </summary>
		/// <param name="image">The image.</param>
		/// <param name="progressController">Progress controller.</param>
		public override void Add(VintasoftImage image, IProgressController progressController)
		{
			// The progress controller is not passed on; pages built this way have no transparency
			// mask and use Bmp compression.
			this.Add(image, null, DEFAULT_COMPRESSION_FOR_INSERTED_PAGE);
		}

		/// <summary>
		/// Adds the specified image into the end of collection.
		/// </summary>
		/// <param name="image">The image.</param>
		/// <param name="transparencyMask">The image that contains a transparency mask of the image.</param>
		/// <param name="compression">Compression.</param>
		public void Add(VintasoftImage image, VintasoftImage transparencyMask, IconCompression compression)
		{
			// Insert accepts index equal to Count, which appends to the end.
			this.Insert(this.Count, image, transparencyMask, compression);
		}


		/// <summary>
		/// Adds the specified images into the end of the collection.
		/// </summary>
		/// <param name="images">Image collection that must be input in this collection.</param>
		/// <param name="progressController">Progress controller.</param>
		public override void Add(ImageCollection images, IProgressController progressController)
		{
			this.Insert(this.Count, images, progressController);
		}

		/// <summary>
		/// Inserts a clone of page to the <see cref="IconPageCollection"/> at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index at which page should be inserted.</param>
		/// <param name="page">The <see cref="IconPage"/> to insert.</param>
		public override void Insert(int index, IconPage page)
		{
			// Count is allowed here so a page can be placed after the last one; RemoveAt and Swap
			// accept only up to Count - 1.
			if (index < 0 || index > this.Count)
				throw new ArgumentOutOfRangeException(
					CultureHelper.StringTable.lkw());

			if (page == null)
				throw new ArgumentNullException(
					CultureHelper.StringTable.lmo());

            // Like Add, this stores a copy, not the passed page.
            pages.Insert(index, new IconPage(page));
       }

        /// <summary>
        /// Inserts the specified image into <see cref="IconPageCollection"/> at the specified position. Builds a copy of image.
        /// </summary>
        /// <param name="index">Index of the position where this image will be placed.</param>
        /// <param name="image">The image.</param>
        /// <param name="progressController">Progress controller.</param>
        public override void Insert(int index, VintasoftImage image, IProgressController progressController)
        {
            this.Insert(index, image, null, DEFAULT_COMPRESSION_FOR_INSERTED_PAGE);
        }

        /// <summary>
        /// Inserts the specified image into <see cref="IconPageCollection"/> at the specified position. Builds a copy of image.
        /// </summary>
        /// <param name="index">Index of the position where this image will be placed.</param>
        /// <param name="image">The image.</param>
        /// <param name="transparencyMask">The image that contains a transparency mask of the image.</param>
        /// <param name="compression">Compression.</param>
        public void Insert(int index, VintasoftImage image, VintasoftImage transparencyMask, IconCompression compression)
        {
            if (index < 0 || index > this.Count)
                throw new ArgumentOutOfRangeException(
                    CultureHelper.StringTable.lkw());

            if (image == null)
                throw new ArgumentNullException(
                    CultureHelper.StringTable.kvf());

            // The page is built from the image here, so the image is checked for null first;
            // transparencyMask may be null.
            IconPage page = new IconPage(image, transparencyMask, compression);
            pages.Insert(index, page);
        }

        /// <summary>
        /// Inserts the specified image collection into the collection. Builds a copy of images.
        /// </summary>
        /// <param name="index">Index of the position where these images will be placed.</param>
        /// <param name="images">Image collection that must be input in this collection.</param>
        /// <param name="progressController">Progress controller.</param>
        public override void Insert(int index, ImageCollection images, IProgressController progressController)
        {
            if (index < 0 || index > this.Count)
                throw new ArgumentOutOfRangeException(
                    CultureHelper.StringTable.lkw());
            if (images == null)
                throw new ArgumentNullException(
                    CultureHelper.StringTable.lmn());
            // An empty collection adds nothing.
            if (images.Count == 0)
                return;

            int prevPercentage = 0;
            float percentage = 0;
            for (int i = 0, n = images.Count; i < n; i++)
            {
                // Each image goes right after the one before, so the source order is kept starting
                // at index. Unlike the overload with a mask, these pages get no mask and Bmp
                // compression.
                this.Insert(index + i, images[i]);

                // Percentage of images done, e.g. 3 images give 33.3, 66.6 and 100, so
                // prevPercentage becomes 33, 66 and 100.
                percentage = (((float)(100 * (i + 1))) / n);
                // Progress moves on only when the whole percent changes, so many small images
                // don't repeat the same value.
                if (prevPercentage != (int)percentage)
                {
                    prevPercentage = (int)percentage;
                    // The event args are built but not raised or handed to progressController.
                    new ProgressEventArgs(prevPercentage);
                }
            }
        }

		/// <summary>
		/// Copies the elements of the <see cref="IconPageCollection"/> to an Array, starting at a particular Array index.
		/// </summary>
		/// <param name="array">The one-dimensional Array that is the destination of the elements copied from <see cref="IconPageCollection"/>. 
		/// The Array must have zero-based indexing.
		/// </param>
		/// <param name="arrayIndex">The zero-based index in array at which copying begins.</param>
		public override void CopyTo(IconPage[] array, int arrayIndex)
		{
			pages.CopyTo(array, arrayIndex);
		}


		/// <summary>
		/// Removes the first occurrence of a specific page from the <see cref="IconPageCollection"/>.
		/// </summary>
		/// <param name="page">The page to remove from the <see cref="IconPageCollection"/>.</param>
		/// <returns>
		/// <b>True</b> if item is successfully removed; otherwise, <b>false</b>.
		/// </returns>
		public override bool Remove(IconPage page)
		{
			// Removal goes by reference, so only a page that came from this collection is found.
			int index = this.IndexOf(page);
			if (index >= 0)
			{
				this.RemoveAt(index);
				return true;
			}

			return false;
		}


		/// <summary>
		/// Removes the image page at the specified index from the <see cref="IconPageCollection"/>.
		/// </summary>
		/// <param name="index">The index(zero-based) of the image page to remove.</param>
		public override void RemoveAt(int index)
		{
			if (index < 0 || index >= this.Count)
				throw new ArgumentOutOfRangeException(
					CultureHelper.StringTable.lkw());

			// Only virtual pages get ehz before they leave the list.
			if (pages[index].IsVirtual)
				pages[index].ClearData();

			pages.RemoveAt(index);
		}

        /// <summary>
        /// Removes a <see cref="IconPage">ImagePages</see> from a <see cref="IconPageCollection">ImagePageCollection</see>, 
        /// beginning at specified position and removing specified amount of successive elements.
        /// </summary>
        /// <param name="index">Zero-based index of the first object to remove.</param>
        /// <param name="count">Number of elements to remove.</param>
        public override void RemoveAt(int index, int count)
        {
            // Each removal moves later pages down, so index is removed count times. Any index that
            // goes past the end throws partway through, and pages already removed stay removed.
            for (int i = 0; i < count; i++)
                this.RemoveAt(index);
        }

		/// <summary>
		/// Removes all pages from the <see cref="IconPageCollection"/>.
		/// </summary>
		public override void Clear()
		{
			// Clear calls ehz on every page, not only virtual ones, unlike RemoveAt.
			for (int i = 0; i < this.Count; i++)
				pages[i].ClearData();

			pages.Clear();
		}


        /// <summary>
        /// Swaps the specified pages.
        /// </summary>
        /// <param name="firstPageIndex">Index of the first page.</param>
        /// <param name="secondPageIndex">Index of the second page.</param>
        public void Swap(int firstPageIndex, int secondPageIndex)
        {
            if (firstPageIndex < 0 || firstPageIndex >= this.Count)
                throw new ArgumentOutOfRangeException(
                    CultureHelper.StringTable.lmi());

            if (secondPageIndex < 0 || secondPageIndex >= this.Count)
                throw new ArgumentOutOfRangeException(
                    CultureHelper.StringTable.lmj());

            // Equal indexes leave the order as it is.
            if (firstPageIndex == secondPageIndex)
                return;

            // The local holds the first page despite its name; it is written back to the second
            // index.
            IconPage secondPage = pages[firstPageIndex];
            pages[firstPageIndex] = pages[secondPageIndex];
            pages[secondPageIndex] = secondPage;
        }

		#endregion



		#region INTERNAL

		/// <summary>
		/// Adds a specified page to the <see cref="IconPageCollection"/>.
		/// </summary>
		/// <param name="page">The page to be added to the end of the <see cref="IconPageCollection"/>.</param>
		internal void AppendPage(IconPage page)
		{
            // Unlike Add, the page goes in as is, with no copy and no null check.
            pages.Add(page);
		}

		#endregion

        #endregion

    }
}
