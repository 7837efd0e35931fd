using System;
using System.Collections.Generic;
using System.Drawing;

using Vintasoft.Imaging.Codecs.Jbig2.JBIG2;

namespace Vintasoft.Imaging.Codecs.Jbig2
{
    /// <summary>
    /// Collection of JBIG2 pages.
    /// </summary>
    public sealed class Jbig2PageCollection : ImagePageCollection<Jbig2Page>
    {

        #region Fields

        private Jbig2File _jbig2File;
        private List<Jbig2Page> _pages = new List<Jbig2Page>();
        private Jbig2EncoderSettings _settings = new Jbig2EncoderSettings();

        private Jbig2.JBIG2.PageEncodeData _serializationData;

        private int _encodedPageCount;
        private int _textPageNumberPointer;

        #endregion



        #region Constructor

        internal Jbig2PageCollection(Jbig2File jbig2File, JBIG2.PageEncodeData serializationData)
        {
            if (jbig2File == null)
                throw new ArgumentNullException("jbig2File");
            if (serializationData == null)
                throw new ArgumentNullException("serializationData");

            _jbig2File = jbig2File;
            _serializationData = serializationData;

            _jbig2File.PageSaving += jbig2File_PageSaving;
            _jbig2File.PageSavingProgress += jbig2File_PageSavingProgress;
            _jbig2File.PageSaved += jbig2File_PageSaved;
            _jbig2File.PageCollectionSaving += jbig2File_PageCollectionSaving;
            _jbig2File.PageCollectionSavingProgress += jbig2File_PageCollectionSavingProgress;
            _jbig2File.PageCollectionSaved += jbig2File_PageCollectionSaved;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the image by specified index.
        /// </summary>
        /// <value>
        /// The image.
        /// </value>
        /// <param name="index">The index.</param>
        public override Jbig2Page this[int index]
        {
            get
            {
                return _pages[index];
            }
            set
            {
                // Setting an index at or past the end, or setting the same page, does nothing.
                // Otherwise the new page is inserted first and the old page, now at index + 1, is
                // removed.
                if (index < _pages.Count && _pages[index] != value)
                {
                    Insert(index, value);
                    RemoveAt(index + 1);
                }
            }
        }

        /// <summary>
        /// Gets the number of elements contained in the collection.
        /// </summary>
        public override int Count
        {
            get
            {
                return _pages.Count;
            }
        }

        /// <summary>
        /// Gets or sets the settings of the JBIG2 encoder.
        /// </summary>
        public Jbig2EncoderSettings EncoderSettings
        {
            get
            {
                return _settings;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("EncoderSettings");

                _settings = value;
            }
        }

        /// <summary>
        /// Gets a number of encoded pages.
        /// </summary>
        internal int EncodedPageCount
        {
            get
            {
                return _encodedPageCount;
            }
            set
            {
                _encodedPageCount = value;
            }
        }

        /// <summary>
        /// Gets a text page number pointer.
        /// </summary>
        internal int TextPageNumberPointer
        {
            get
            {
                return _textPageNumberPointer;
            }
            set
            {
                _textPageNumberPointer = value;
            }
        }

        #endregion



        #region Methods

        #region PUBLIC

        /// <summary>
        /// Adds an image to the end of the collection.
        /// </summary>
        /// <param name="image">Image, which must be added to the end of collection.</param>
        /// <exception cref="System.ArgumentNullException">
        /// <i>image</i> is <b>null</b>.
        /// </exception>
        public override void Add(VintasoftImage image)
        {
            if (image == null)
                throw new ArgumentNullException("image");

            using (ImageCollection imageCollection = new ImageCollection())
            {
                imageCollection.Add(image);
                Add(imageCollection);
            }
        }

        /// <summary>
        /// Adds a collection of images to the end of the collection.
        /// </summary>
        /// <param name="images">Collection of images, which must be added to the end of
        /// the collection.</param>
        /// <exception cref="System.ArgumentNullException">
        /// <i>images</i> is <b>null</b>.
        /// </exception>
        public override void Add(ImageCollection images)
        {
            if (images == null)
                throw new ArgumentNullException("images");
            if (images.Count > 0)
                Encode(images);
        }

        /// <summary>
        /// Adds a JBIG2 page to the end of the collection.
        /// </summary>
        /// <param name="page">JBIG2 page, which must be added to the end of collection.</param>
        /// <exception cref="System.ArgumentNullException">
        /// <i>page</i> is <b>null</b>.
        /// </exception>
        public override void Add(Jbig2Page page)
        {
            if (page == null)
                throw new ArgumentNullException("page");

            using (ImageCollection images = new ImageCollection())
            {
                images.Add(page.GetImage());

                Add(images);
            }
        }

        /// <overloads>
        /// <summary>
        /// Inserts an image to the collection at the specified index.
        /// </summary>
        /// </overloads>
        /// <summary>
        /// Inserts the image to the collection at the specified index.
        /// </summary>
        /// <param name="index">Zero-based index at which image should be inserted.</param>
        /// <param name="image">Image to insert. The value can not be null.</param>
        /// <exception cref="System.ArgumentNullException">
        /// <i>image</i> is <b>null</b>.
        /// </exception>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// <i>index</i> is less than 0 or greater than <see cref="ImagePageCollection{T}.Count">Count</see>.
        /// </exception>
        public override void Insert(int index, VintasoftImage image)
        {
            if (image == null)
                throw new ArgumentNullException("image");
            if (index < 0 || index > Count)
                throw new ArgumentOutOfRangeException("index");

            using (ImageCollection imageCollection = new ImageCollection())
            {
                imageCollection.Add(image);
                Insert(index, imageCollection);
            }
        }

        /// <summary>
        /// Inserts the collection of images to the collection at the specified index.
        /// </summary>
        /// <param name="index">Zero-based index at which images should be inserted.</param>
        /// <param name="images">Collection of images to insert.</param>
        /// <exception cref="System.ArgumentNullException">
        /// <i>images</i> is <b>null</b>.
        /// </exception>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// <i>index</i> is less than 0 or greater than <see cref="ImagePageCollection{T}.Count">Count</see>.
        /// </exception>
        public override void Insert(int index, ImageCollection images)
        {
            if (images == null)
                throw new ArgumentNullException("images");
            if (index < 0 || index > Count)
                throw new ArgumentOutOfRangeException("index");

            if (images.Count > 0)
                Encode(images, index);
        }

        /// <summary>
        /// Inserts the JBIG2 page to the collection at the specified index.
        /// </summary>
        /// <param name="index">Zero-based index at which JBIG2 page should be inserted.</param>
        /// <param name="page">JBIG2 page to insert.</param>
        /// <exception cref="System.ArgumentNullException">
        /// <i>page</i> is <b>null</b>.
        /// </exception>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// <i>index</i> is less than 0 or greater than <see cref="ImagePageCollection{T}.Count">Count</see>.
        /// </exception>
        public override void Insert(int index, Jbig2Page page)
        {
            if (page == null)
                throw new ArgumentNullException("page");
            if (index < 0 || index > Count)
                throw new ArgumentOutOfRangeException("index");

            using (ImageCollection images = new ImageCollection())
            {
                images.Add(page.GetImage());
                Insert(index, images);
            }
        }

        /// <summary>
        /// Removes the first occurrence of a specific JBIG2 page from the collection.
        /// </summary>
        /// <param name="page">JBIG2 page to remove.</param>
        /// <exception cref="System.ArgumentNullException">
        /// <i>page</i> is <b>null</b>.
        /// </exception>
        public override bool Remove(Jbig2Page page)
        {
            if (page == null)
                throw new ArgumentNullException("page");

            // The search compares page objects, so only this exact page is removed.
            int index = _pages.IndexOf(page);
            if (index >= 0)
            {
                RemoveAt(index);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Removes an item at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the item to remove.</param>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// <i>index</i> is less than 0 or &gt;= then Count of collection.
        /// </exception>
        public override void RemoveAt(int index)
        {
            // This range check is written as index + 1 > Count, which means index >= Count.
            if (index < 0 || index + 1 > Count)
                throw new ArgumentOutOfRangeException("index");

            RemovePage(index, 1);
        }

        /// <summary>
        /// Removes a range of items at the specified index.
        /// </summary>
        /// <param name="index">Removal start index.</param>
        /// <param name="count">The number of elements to remove.</param>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// <i>index</i> is less than 0 or &gt;= then Count of collection.
        /// </exception>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// <i>count</i> is less than 0 or &gt; than Count of collection.
        /// </exception>
        public override void RemoveAt(int index, int count)
        {
            if (index < 0 || index >= Count)
                throw new ArgumentOutOfRangeException("index");
            // A count below 1 is rejected here, although RemovePage would ignore it.
            if (count < 1 || index + count > Count)
                throw new ArgumentOutOfRangeException("count");

            RemovePage(index, count);
        }


        /// <summary>
        /// Removes all images from the collection.
        /// </summary>
        public override void Clear()
        {
            if (_pages.Count > 0)
            {
                // Clearing rewinds segment numbering to the first page's start before end-of-file
                // segments are generated, so no page segments are counted after the clear.
                _serializationData.CurrentPageSegmentNumber = _pages[0].StartSegmentNumber;
                _serializationData.GenerateEOFSegments();
                _pages.Clear();
            }
        }

        /// <summary>
        /// Determines whether an image is in the collection.
        /// </summary>
        /// <param name="item">Image to locate in the collection. The value can not be null.</param>
        /// <returns>
        /// <b>true</b> if <i>item</i> is found in the collection; otherwise, <b>false</b>.
        /// </returns>
        public override bool Contains(Jbig2Page item)
        {
            return _pages.Contains(item);
        }

        /// <summary>
        /// Copies the elements of the collection to an array, starting at a particular array index.
        /// </summary>
        /// <param name="array">The one-dimensional <see cref="System.Array">Array</see> that is the destination
        /// of the elements copied from collection. The <see cref="System.Array">Array</see> must
        /// have zero-based indexing.</param>
        /// <param name="arrayIndex">Zero-based index in <i>array</i> at which copying begins.</param>
        public override void CopyTo(Jbig2Page[] array, int arrayIndex)
        {
            _pages.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Returns an enumerator that can iterate through the collection.
        /// </summary>
        public override IEnumerator<Jbig2Page> GetEnumerator()
        {
            return _pages.GetEnumerator();
        }

        /// <summary>
        /// Returns iindex of the specified JBIG2 page.
        /// </summary>
        /// <param name="item">JBIG2 page to find.</param>
        /// <returns>Index of page in collection or -1 if item is not in collection.</returns>
        public override int IndexOf(Jbig2Page item)
        {
            return _pages.IndexOf(item);
        }

        #endregion


        #region INTERNAL

        /// <summary>
        /// Adds the specified page.
        /// </summary>
        /// <param name="page">The page.</param>
        internal void AddPage(Jbig2Page page)
        {
            _pages.Add(page);
        }

        /// <summary>
        /// Moves the specified page to the specified index.
        /// </summary>
        /// <param name="page">The page.</param>
        /// <param name="newIndex">The new index of page.</param>
        internal void MovePage(Jbig2Page page, int newIndex)
        {
            // A move re-encodes the page: the image is copied out, the page removed and the copy
            // inserted. The copy is disposed afterwards.
            if (IndexOf(page) != newIndex)
            {
                // The image is taken before removal, because Remove discards the page's segments.
                VintasoftImage newPage = page.GetImage();
                Remove(page);
                Insert(newIndex, newPage);
                newPage.Dispose();
            }
        }

        internal void Remove(int index)
        {
            _pages.RemoveAt(index);
        }

        internal void ClearPages()
        {
            _pages.Clear();
        }

        /// <summary>
        /// Encodes images to JBIG2.
        /// </summary>
        /// <param name="images">The collection of images.</param>
        /// <param name="openGraphicsForPreviousImage">if set to <b>true</b> then raise the Saving event of each image, otherwise <b>false</b>.</param>
        /// <param name="closeGraphicsForPreviousImage">if set to <b>true</b> then raise the SavingFinished event of each image, otherwise <b>false</b>.</param>
        /// <param name="raiseProgressEvent">if set to <b>true</b> then raise the initial saving progress event, otherwise <b>false</b>.</param>
        internal void Encode(ImageCollection images, bool openGraphicsForPreviousImage, bool closeGraphicsForPreviousImage, bool raiseProgressEvent)
        {
            // raise PageCollectionSaving event
            ImageCollectionSavingEventArgs collectionArgs = new ImageCollectionSavingEventArgs(images);
            // A collection-level cancel returns before PageCollectionSaved is raised. Cancelling
            // from the first progress event still raises it.
            _jbig2File.OnPageCollectionSaving(collectionArgs);
            // if saving operation has been canceled
            if (collectionArgs.Cancel)
                return;

            // current progress
            int progressStep = 0;
            // if need to raise a saveProgress event
            if (raiseProgressEvent)
            {
                ImageCollectionSavingProgressEventArgs progressArgs = new ImageCollectionSavingProgressEventArgs(images, progressStep, true);
                _jbig2File.OnPageCollectionSavingProgress(progressArgs);
                // if the saving of image has been canceled
                if (progressArgs.Cancel)
                {
                    _jbig2File.OnPageCollectionSaved(new ImageCollectionSavedEventArgs(images));
                    return;
                }
            }

            // for each image in the collection
            for (int i = 0; i < images.Count; i++)
            {
                VintasoftImage image = images[i];

                // The finally block raises SavingFinished even when a cancel breaks the loop or a
                // suppression skips to the next image. PageSaved and the progress event are raised
                // only for images that reach the end of the try block.
                try
                {
                    // raise PageSaving event
                    ImageSavingEventArgs imageArgs = new ImageSavingEventArgs(image);
                    _jbig2File.OnPageSaving(imageArgs);
                    // if the saving of the image has been canceled
                    if (imageArgs.Cancel)
                        break;
                    // if the saving of the image should be supressed
                    if (imageArgs.Suppress)
                        continue;

                    // if need to raise Saving event, 
                    if (openGraphicsForPreviousImage)
                    {
                        image.RaiseSaving(imageArgs);
                        // if the saving of the image has been canceled
                        if (imageArgs.Cancel)
                            break;
                        // if the saving of the image should be supressed
                        if (imageArgs.Suppress)
                            continue;
                    }

                    // encode image to JBIG2
                    lock (image)
                    {
                        EncodeImage(image);
                    }
                }
                finally
                {
                    if (closeGraphicsForPreviousImage)
                        image.RaiseSavingFinished(EventArgs.Empty);

                }

                _jbig2File.OnPageSaved(new ImageSavedEventArgs(image));
                image.ClearCache();

                // update progress information
                progressStep = (int)(100f * (i + 1) / images.Count);

                // raise a saveProgress event
                ImageCollectionSavingProgressEventArgs newProgressArgs = new ImageCollectionSavingProgressEventArgs(images, progressStep, true);
                _jbig2File.OnPageCollectionSavingProgress(newProgressArgs);
                // if the saving of image has been canceled
                if (newProgressArgs.Cancel)
                    break;

                // every 50 images do garbage collection
                if (i % 50 == 0)
                    GC.Collect();
            }
            _jbig2File.OnPageCollectionSaved(new ImageCollectionSavedEventArgs(images));
        }

        /// <summary>
        /// Encodes image to JBIG2.
        /// </summary>
        /// <param name="image">The image.</param>
        internal void Encode(VintasoftImage image)
        {
            // raise PageSaving event
            ImageSavingEventArgs imageArgs = new ImageSavingEventArgs(image);
            _jbig2File.OnPageSaving(imageArgs);
            // if the saving of the image has not been canceled or supressed
            if (!imageArgs.Cancel && !imageArgs.Suppress)
                EncodeImage(image);
            _jbig2File.OnPageSaved(new ImageSavedEventArgs(image));
        }

        #endregion


        #region PRIVATE

        /// <summary>
        /// Converts each page of collection to JBIG2 and adds JBIG2 pages to the end of the collection.
        /// </summary>
        /// <param name="images">Colleciton of pages.</param>
        /// <returns>Index of the first added page.</returns>
        private int Encode(ImageCollection images)
        {
            if (images == null)
                throw new ArgumentNullException("images");

            int index = Count;

            _serializationData.EncodingMode = EncodingMode.Add;
            _serializationData.GenerateGlobalSegments();

            _encodedPageCount = Count;

            if (_serializationData.DocumentInfo.Count > 0)
            {
                // New pages continue numbering after the last existing segment; for example, if
                // the last segment is 41, the first new segment is 42. An empty document starts at
                // 0.
                _serializationData.CurrentPageSegmentNumber = _serializationData.DocumentInfo[_serializationData.DocumentInfo.Count - 1].SegmentHeader.SegmentNumber + 1;
            }
            else
            {
                _serializationData.CurrentPageSegmentNumber = 0;
            }
            // The symbol dictionary chain is reset for each batch, so the first page of the batch
            // writes a dictionary that refers to no earlier one.
            _serializationData.SymbolDictionarySegmentNumber = -1;
            _serializationData.CachedSymbolDictionary = null;

            // The file count is raised by the batch size before encoding, so the dictionary-reset
            // checks in EncodeImage can see how many pages are still to come. It is then set back
            // to the real count, which may be smaller if images were suppressed or the batch was
            // cancelled.
            _jbig2File.Images.EncodedImagesCount += images.Count;
            Encode(images, true, true, true);
            _jbig2File.Images.EncodedImagesCount = Count;

            return index;
        }

        /// <summary>
        /// Inserts the images to the collection.
        /// </summary>
        /// <param name="images">The images.</param>
        /// <param name="index">Zero-based index at which images should be inserted.</param>
        private void Encode(ImageCollection images, int index)
        {
            if (images == null)
                throw new ArgumentNullException("images");
            if (index > Count)
                throw new ArgumentOutOfRangeException("index");

            // Inserting at Count is the same as appending, so the add path is used, which also
            // generates the global segments.
            if (index == Count)
            {
                Encode(images);
                return;
            }

            _serializationData.EncodingMode = EncodingMode.Insert;
            if (index >= 0 && index <= Count)
            {
                _encodedPageCount = index;

                if (index < Count)
                {
                    _serializationData.CurrentPageSegmentNumber = _pages[index].StartSegmentNumber;
                }
                else
                {
                    _serializationData.CurrentPageSegmentNumber = _serializationData.DocumentInfo[_serializationData.DocumentInfo.Count - 1].SegmentHeader.SegmentNumber + 1;
                }

                int startSegmentNumber = _serializationData.CurrentPageSegmentNumber;
                // The list position where new segments go is taken from the current segment number
                // before anything is encoded. Each segment writer then advances InsertionIndex by
                // one.
                _serializationData.InsertionIndex = _serializationData.GetInsertionIndex();
                _serializationData.SymbolDictionarySegmentNumber = -1;
                _serializationData.CachedSymbolDictionary = null;

                Encode(images, true, true, true);
                // Every segment that was after the insertion point moves up by the number of
                // segments just written (the current number minus the starting number). Its page
                // association moves up by the number of inserted images.
                UpdateSegmentNumbers(_serializationData.CurrentPageSegmentNumber, startSegmentNumber, _serializationData.CurrentPageSegmentNumber - startSegmentNumber, images.Count);
            }
        }

        /// <summary>
        /// Removes the page.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="count">The count of pages.</param>
        private void RemovePage(int index, int count)
        {
            if (count < 1)
                return;

            int lastIndex = index + count - 1;

            if (index < 0 || index >= Count)
                throw new ArgumentOutOfRangeException("index");
            if (lastIndex < 0 || lastIndex >= Count)
                throw new ArgumentOutOfRangeException("count");
            if (index > lastIndex)
                return;

            // With no segments there is nothing to renumber, so the page list is also left
            // unchanged.
            if (_serializationData.DocumentInfo.Count == 0)
                return;

            int start = this._pages[index].StartSegmentNumber;
            int finish;
            // finish is the first segment number after the removed range. When the range ends the
            // collection, it is one past the number of the last segment in the document.
            if (lastIndex + 1 < Count)
                finish = this._pages[lastIndex + 1].StartSegmentNumber;
            else
                finish = _serializationData.DocumentInfo[_serializationData.DocumentInfo.Count - 1].SegmentHeader.SegmentNumber + 1;

            int removedSymbolDictionaryPageCounts = 0;

            // for each segment in collection
            _serializationData.CurrentPageSegmentNumber = this._pages[index].StartSegmentNumber;
            for (int i = 0; i < _serializationData.DocumentInfo.Count; i++)
            {
                Header segment = _serializationData.DocumentInfo[i];
                // if segment is associated with removed page
                if (segment.SegmentHeader.PageAssociation >= index + 1 &&
                    segment.SegmentHeader.PageAssociation <= lastIndex + 1)
                {
                    // check the retention flags of segment
                    bool isNotRetained = true;
                    foreach (byte b in segment.SegmentHeader.RetentionFlags)
                    {
                        // Bit 0 of each retention-flag byte marks the segment as still needed by
                        // later segments. If that bit is set in any byte, the segment is kept and
                        // detached from the page instead of being deleted.
                        if ((b & 0x01) > 0)
                        {
                            isNotRetained = false;
                            break;
                        }
                    }
                    // if segment is not retained
                    if (isNotRetained)
                    {
                        // remove segment
                        _serializationData.DocumentInfo.RemoveAt(i);
                        // The list shrank at i, so i is stepped back to visit the segment that
                        // moved into this slot.
                        i--;
                        removedSymbolDictionaryPageCounts++;
                    }
                    // if segment is retained
                    else
                    {
                        // change page association field
                        segment.SegmentHeader.PageAssociation = 0;
                        switch (segment.SegmentHeader.Type)
                        {
                            case SegmentType.IntermediateTextRegion:
                            case SegmentType.IntermediateHalftoneRegion:
                            case SegmentType.IntermediateGenericRegion:
                            case SegmentType.IntermediateGenericRefinementRegion:
                                break;

                            case SegmentType.ImmediateTextRegion:
                            case SegmentType.ImmediateLosslessTextRegion:
                                segment.SegmentHeader.Type = SegmentType.IntermediateTextRegion;
                                break;
                            case SegmentType.ImmediateHalftoneRegion:
                            case SegmentType.ImmediateLosslessHalftoneRegion:
                                segment.SegmentHeader.Type = SegmentType.IntermediateHalftoneRegion;
                                break;
                            case SegmentType.ImmediateGenericRegion:
                            case SegmentType.ImmediateLosslessGenericRegion:
                                segment.SegmentHeader.Type = SegmentType.IntermediateGenericRegion;
                                break;
                            case SegmentType.ImmediateGenericRefinementRegion:
                            case SegmentType.ImmediateLosslessGenericRefinementRegion:
                                segment.SegmentHeader.Type = SegmentType.IntermediateGenericRefinementRegion;
                                break;
                            // Page information, end-of-page and end-of-stripe segments belong only
                            // to the removed page, so they are dropped even when they are marked
                            // as retained.
                            case SegmentType.PageInformation:
                            case SegmentType.EndOfPage:
                            case SegmentType.EndOfStripe:
                                _serializationData.DocumentInfo.RemoveAt(i);
                                i--;
                                break;
                        }
                    }
                }
            }

            // update pages in collection
            for (int i = index; i <= lastIndex; i++)
                Remove(index);

            // The page-number shift is index - lastIndex - 1, which equals -count; for example,
            // removing pages 2..4 gives 2 - 4 - 1 = -3. The segment-number shift is minus the
            // number of segments dropped outright, so later segments close the gap those segments
            // left.
            UpdateSegmentNumbers(start, finish, -removedSymbolDictionaryPageCounts, index - lastIndex - 1);
        }

        /// <summary>
        /// Updates the segment numbers, the referred segment numbers and the page associations of segments.
        /// </summary>
        /// <param name="startIndex">Index of the first segment to update.</param>
        /// <param name="firstShiftedSegmentNumber">Number of the first segment, which must be shifted.</param>
        /// <param name="segmentNumberShift">Shift of segment numbers.</param>
        /// <param name="pageNumberShift">Shift of page numbers.</param>
        private void UpdateSegmentNumbers(int startIndex, int firstShiftedSegmentNumber, int segmentNumberShift, int pageNumberShift)
        {
            Dictionary<int, int> newSegmentNumbers = new Dictionary<int, int>();

            // if segments were removed
            if (segmentNumberShift < 0 && startIndex < _serializationData.DocumentInfo.Count)
            {
                Header segment = _serializationData.DocumentInfo[startIndex];
                // CurrentPageSegmentNumber is reused here as a running list index, not as a
                // segment number. Its value after this loop is whatever index the loop stopped at.
                _serializationData.CurrentPageSegmentNumber = startIndex;
                // renumber the segments, which are placed before the first shifted segment
                while (segment.SegmentHeader.SegmentNumber < firstShiftedSegmentNumber)
                {
                    int oldSegmentNumber = segment.SegmentHeader.SegmentNumber;
                    int previousSegmentNumber = _serializationData.CurrentPageSegmentNumber > 0 ?
                        _serializationData.DocumentInfo[_serializationData.CurrentPageSegmentNumber - 1].SegmentHeader.SegmentNumber : -1;
                    if (oldSegmentNumber != previousSegmentNumber + 1)
                    {
                        segment.SegmentHeader.SegmentNumber = previousSegmentNumber + 1;
                        newSegmentNumbers.Add(oldSegmentNumber, previousSegmentNumber + 1);
                    }

                    // Stop at the last segment, so the list is never read past its end.
                    if (_serializationData.CurrentPageSegmentNumber + 1 >= _serializationData.DocumentInfo.Count)
                        break;

                    segment = _serializationData.DocumentInfo[++_serializationData.CurrentPageSegmentNumber];
                }
            }

            // for each segment starting from the start index
            for (int i = startIndex; i < _serializationData.DocumentInfo.Count; i++)
            {
                Header segment = _serializationData.DocumentInfo[i];
                if (segment.SegmentHeader.SegmentNumber >= firstShiftedSegmentNumber)
                    segment.SegmentHeader.SegmentNumber += segmentNumberShift;

                // Association 0 marks a global segment, which belongs to no page and must not be
                // renumbered.
                if (segment.SegmentHeader.PageAssociation > 0)
                    segment.SegmentHeader.PageAssociation += pageNumberShift;

                if (segment.SegmentHeader.ReferredSegmentCount > 0u)
                {
                    List<int> referredSegments = segment.SegmentHeader.ReferredSegments;
                    for (int j = 0; j < referredSegments.Count; j++)
                    {
                        // Referrals at or above the shift boundary move by the same shift as the
                        // segments. Lower referrals that fall in the renumbered span take their
                        // new number from the map.
                        if (referredSegments[j] >= firstShiftedSegmentNumber)
                            referredSegments[j] += segmentNumberShift;
                        else if (referredSegments[j] >= startIndex)
                            referredSegments[j] = newSegmentNumbers[referredSegments[j]];
                    }
                }
            }

            // pageNumberShift is negative after a removal and positive after an insertion, so the
            // file's encoded-image count follows the page count.
            _jbig2File.Images.EncodedImagesCount += pageNumberShift;
        }


        /// <summary>
        /// Encodes an image to JBIG2.
        /// </summary>
        /// <param name="image">The image.</param>
        private void EncodeImage(VintasoftImage image)
        {
            if (EncoderSettings.UseMmr)
                throw new NotSupportedException("MMR encoding is not supported.");

            int suppressSteps = 0;
            // stepCount is 10 for the generic region, plus 26 when a symbol dictionary is used and
            // plus 5 when a conversion is needed. The final progress call always reports
            // completion, even when the added steps fall short of the total.
            int stepCount = 10;
            if (EncoderSettings.UseSymbolDictionary)
                stepCount += 26;

            VintasoftImage myImage = null;
            bool isImageCloned = false;
            bool approvedByEncoder = false;
            // A lock count above 1 means the image is locked elsewhere as well, so the encoder
            // works on its own clone. approvedByEncoder records that this clone may be converted
            // in place without cloning again.
            if (image.LockCount > 1)
            {
                myImage = (VintasoftImage)image.Clone();
                approvedByEncoder = true;
                isImageCloned = true;
            }

            if (!_jbig2File.OnPageSavingProgress(myImage, suppressSteps, stepCount))
                return;

            // Only images that are neither 1-bit nor black/white-paletted are converted. The
            // original is never converted in place, because a clone is taken first when none
            // exists yet.
            if (image.PixelFormat != PixelFormat.Indexed1 && !image.Palette.IsBlackWhite && !image.Palette.IsBlackWhiteInverted)
            {
                if (!approvedByEncoder)
                {
                    myImage = (VintasoftImage)image.Clone();
                    isImageCloned = true;
                }

                Vintasoft.Imaging.ImageProcessing.ChangePixelFormatToBlackWhiteCommand command = new Vintasoft.Imaging.ImageProcessing.ChangePixelFormatToBlackWhiteCommand();
                command.ExecuteInPlace(myImage);

                suppressSteps += 5;
                stepCount += 5;
                if (!_jbig2File.OnPageSavingProgress(myImage, suppressSteps, stepCount))
                    return;
            }
            else
            {
                if (!approvedByEncoder)
                    myImage = image;
            }

            // After the bitmap is built, the working image is no longer needed. Only a clone is
            // disposed, never the caller's image.
            Jbig2Bitmap pageBitmap = new Jbig2Bitmap(myImage);
            if (isImageCloned)
                myImage.Dispose();
            myImage = null;

            if (_serializationData.CachedSymbolDictionary != null)
            {
                int currentMemoryUse = 1;
                // While a cached dictionary exists, the dictionary is dropped on every 100th
                // encoded page when more than 50 pages remain. On every 50th page, when more than
                // 25 pages remain, its memory use is trimmed. For example, at page 200 of 300 the
                // dictionary is dropped, because 200 + 50 < 300.
                if ((_encodedPageCount % 100) == 0 &&
                    _encodedPageCount + 50 < _jbig2File.Images.EncodedImagesCount)
                {
                    _serializationData.CachedSymbolDictionary = null;
                    _serializationData.SymbolDictionarySegmentNumber = -1;
                }
                else
                {
                    if (((_encodedPageCount % 50) == 0) &&
                        (_encodedPageCount + 25 < _jbig2File.Images.EncodedImagesCount))
                    {
                        SymbolDictionary.SetCurrentMemoryUse(_serializationData.CachedSymbolDictionary.Records, currentMemoryUse++);
                        System.GC.Collect();
                    }

                    // If ResetSymbolDictionaryOnOverflow is set and the dictionary exceeds
                    // SymbolDictionarySize, the dictionary is discarded. Otherwise the memory-use
                    // level is raised step by step until the dictionary fits.
                    if (_jbig2File.Images.ResetSymbolDictionaryOnOverflow && SymbolDictionary.GetCurrentMemoryUse(_serializationData.CachedSymbolDictionary.Records) > EncoderSettings.SymbolDictionarySize)
                    {
                        _serializationData.CachedSymbolDictionary = null;
                        _serializationData.SymbolDictionarySegmentNumber = -1;
                    }
                    else
                    {
                        while (SymbolDictionary.GetCurrentMemoryUse(_serializationData.CachedSymbolDictionary.Records) > EncoderSettings.SymbolDictionarySize)
                        {
                            SymbolDictionary.SetCurrentMemoryUse(_serializationData.CachedSymbolDictionary.Records, currentMemoryUse++);
                        }
                    }
                }
                suppressSteps++;
                if (!_jbig2File.OnPageSavingProgress(myImage, suppressSteps, stepCount))
                    return;
            }

            Bitmap exceptionBitmap = null;
            int exceptionBitmapHorizontalShift = 5;

            int pageWidth = pageBitmap.Width;
            int pageHeight = pageBitmap.Height;

            using (Bitmap bitmap = new Bitmap(1, 1))
            {
                // get image resolution
                float horizontalResolution = pageBitmap.Resolution.Horizontal;
                float verticalResolution = pageBitmap.Resolution.Vertical;

                // A resolution of 32 dpi or less is treated as absent, and the text is measured at
                // 96 dpi instead.
                if (horizontalResolution > 32 && verticalResolution > 32)
                {
                    bitmap.SetResolution(horizontalResolution, verticalResolution);
                }
                else
                {
                    horizontalResolution = 96;
                    verticalResolution = 96;
                }

                using (Graphics gr = Graphics.FromImage(bitmap))
                {
                    string str = JbigStrings.ImageEncodingErrorShort;
                    System.Drawing.Font f = new System.Drawing.Font(JbigStrings.Font, 10, FontStyle.Bold);
                    SizeF ea = gr.MeasureString(str, f);

                    // Default:
                    float xShift = 30; // text shifted 30 px to right
                    float yShift = 4; // text shifted 4 px down

                    // if a string does not fit a page width
                    if (ea.Width > pageWidth)
                    {
                        xShift = 1;
                        str = JbigStrings.ImageEncodingError;
                        ea = gr.MeasureString(str, f);
                    }
                    // if a string does not fit a page height
                    else if (ea.Height > pageHeight)
                    {
                        yShift = 1;
                        float reduceHeight = ea.Height / pageHeight;
                        if (reduceHeight > 2.5)
                            reduceHeight = 2.5f;
                        f = new System.Drawing.Font(JbigStrings.Font, 10 / reduceHeight, FontStyle.Bold);
                        ea = gr.MeasureString(str, f);
                    }
                    // if a string is too small for the image
                    else if (ea.Width * 2 < pageWidth)
                    {
                        // For example, on a page 1000 px wide and 100 px high with text 100x20,
                        // the width scale is 1000 / 200 = 5 and the height scale is 100 / 20 = 5.
                        // The font becomes 50 pt.
                        float scaleByWidth = pageWidth / (ea.Width * 2);
                        float scaleByHeight = pageHeight / ea.Height;

                        // When the height limits the scale, the text sits flush to the top:
                        // 1-pixel vertical padding and no downward offset on the page.
                        if (scaleByHeight < scaleByWidth)
                        {
                            yShift = 1;
                            exceptionBitmapHorizontalShift = 0;
                        }

                        float scale = scaleByWidth > scaleByHeight ? scaleByHeight : scaleByWidth;
                        float fontSize = 10 * scale;
                        if (fontSize > 72)
                            fontSize = 72;

                        f = new System.Drawing.Font(JbigStrings.Font, fontSize, FontStyle.Bold);
                        ea = gr.MeasureString(str, f);
                    }

                    // When less than 60 px of margin remains, the extra width becomes half of that
                    // margin; for example, a page 500 px wide with text 460 px wide gives 20.
                    if (pageWidth - ea.Width < 60)
                        xShift = (int)((pageWidth - ea.Width) / 2);

                    exceptionBitmap = new Bitmap((int)(ea.Width + xShift), (int)(ea.Height + yShift), System.Drawing.Imaging.PixelFormat.Format24bppRgb);
                    if (horizontalResolution > 5 && verticalResolution > 5)
                        exceptionBitmap.SetResolution(horizontalResolution, verticalResolution);

                    using (Graphics gr2 = Graphics.FromImage(exceptionBitmap))
                    {
                        Brush b1 = Brushes.Black;
                        Brush b2 = Brushes.White;
                        gr2.FillRectangle(b1, 0, 0, exceptionBitmap.Width, exceptionBitmap.Height);

                        StringFormat strFormat = new StringFormat();
                        strFormat.Alignment = StringAlignment.Center;
                        strFormat.LineAlignment = StringAlignment.Center;
                        gr2.DrawString(str, f, b2, new RectangleF(0, 0, exceptionBitmap.Width, exceptionBitmap.Height), strFormat);
                    }
                }
            }

            // The stamp is centred horizontally and placed exceptionBitmapHorizontalShift pixels
            // from the top, replacing the page pixels under it.
            int position = (pageBitmap.Width - exceptionBitmap.Width) / 2;

            pageBitmap.Compose(new Jbig2Bitmap(exceptionBitmap), position, exceptionBitmapHorizontalShift, ComposeType.REPLACE);
            exceptionBitmap.Dispose();
            exceptionBitmap = null;

            EncodePageInformation(pageBitmap);
            if (EncoderSettings.UseSymbolDictionary)
            {
                EncodeTextRegion(pageBitmap);
                suppressSteps += 25;
                _jbig2File.OnPageSavingProgress(myImage, suppressSteps, stepCount);
            }

            EncodeImageRegion(pageBitmap);
            suppressSteps += 10;
            _jbig2File.OnPageSavingProgress(myImage, suppressSteps, stepCount);

            EndOfPage();
            if (suppressSteps != stepCount)
                _jbig2File.OnPageSavingProgress(myImage, stepCount, stepCount);
        }

        /// <summary>
        /// Encodes the symbol dictionary segments and the text region segment of page.
        /// </summary>
        /// <param name="bitmap">The page bitmap.</param>
        private void EncodeTextRegion(Jbig2Bitmap bitmap)
        {
            SymbolDictionary sym;
            ClassUniquenessRecord uq;
            EncodeSymbolDictionary(bitmap, out sym, out uq);
            // A page with no symbols writes neither a dictionary nor a text region, and the chain
            // stays on the previous dictionary.
            if (sym.Records.Count == 0)
                return;

            // symbol dictionary segment
            SymbolDictionarySegment symbolDictionarySegment = new SymbolDictionarySegment(_serializationData);
            symbolDictionarySegment.Flags = new SymbolDictionarySegment.SymbolDictionaryFlags(0);
            symbolDictionarySegment.AdaptiveTemplatePixels = _jbig2File.AdaptiveTemplatePixels;
            symbolDictionarySegment.RefinementAdaptiveTemplatePixels = _jbig2File.RefinementAdaptiveTemplatePixels;
            // The first dictionary of a batch starts from an empty input set. Later dictionaries
            // take the cached symbols as their input.
            if (_serializationData.CachedSymbolDictionary == null)
                symbolDictionarySegment.InputSymbols = new Jbig2Bitmap[0];
            else
                symbolDictionarySegment.InputSymbols = _serializationData.CachedSymbolDictionary.Records.ToArray();
            symbolDictionarySegment.ExportedSymbolCount = sym.ExportedSymbolCount;
            symbolDictionarySegment.NewSymbolCount = sym.Records.Count;
            symbolDictionarySegment.Dictionary = sym;

            SegmentHeader header = new SegmentHeader();
            header.SegmentNumber = _serializationData.CurrentPageSegmentNumber;
            int symbolDictionarySegmentNumber = header.SegmentNumber;
            header.Type = SegmentType.SymbolDictionary;
            header.PageAssociationSizeFlag = !_jbig2File.UseGlobalSymbolDictionary && _encodedPageCount > 255;
            header.DeferredNonRetainFlag = false;
            // A page's dictionary refers to the previous dictionary segment when one exists in
            // this batch, so symbols are chained across pages instead of repeated.
            header.ReferredSegmentCount = (uint)(_serializationData.SymbolDictionarySegmentNumber < 0 ? 0 : 1);
            // Retention bit 0 is set so that dictionaries survive for later pages and for page
            // removal. The text region sets only bit 1.
            header.RetentionFlags = new byte[1] { 1 };
            header.ReferredSegments = new List<int>();
            if (_serializationData.SymbolDictionarySegmentNumber >= 0)
                header.ReferredSegments.Add(_serializationData.SymbolDictionarySegmentNumber);
            // With a global symbol dictionary, association 0 makes the segment belong to no page.
            header.PageAssociation = _jbig2File.UseGlobalSymbolDictionary ? 0 : _encodedPageCount;
            symbolDictionarySegment.SegmentHeader = header;

            if (_serializationData.EncodingMode == EncodingMode.Insert)
                _serializationData.DocumentInfo.Insert(_serializationData.InsertionIndex++, symbolDictionarySegment);
            else
                _serializationData.DocumentInfo.Add(symbolDictionarySegment);
            _serializationData.CurrentPageSegmentNumber++;
            _serializationData.SymbolDictionarySegmentNumber = header.SegmentNumber;
            _serializationData.CachedSymbolDictionary = sym;

            // refinement symbol dictionary segment
            if (sym.RefinementDictionary != null && sym.RefinementDictionary.ExportedSymbolCount > 0)
            {
                SymbolDictionary refinementDictionary = sym.RefinementDictionary;
                SymbolDictionarySegment refinementSegment = new SymbolDictionarySegment(_serializationData);
                // The generic region template is placed in the top bits of the flags, with bit
                // value 2 added.
                ushort segmentFlags = (ushort)(((byte)_jbig2File.GenericRegionTemplate << 12) + 2);
                refinementSegment.Flags = new SymbolDictionarySegment.SymbolDictionaryFlags(segmentFlags);
                refinementSegment.AdaptiveTemplatePixels = _jbig2File.AdaptiveTemplatePixels;
                refinementSegment.RefinementAdaptiveTemplatePixels = _jbig2File.RefinementAdaptiveTemplatePixels;
                refinementSegment.InputSymbols = sym.Records.ToArray();
                refinementSegment.ExportedSymbolCount = refinementDictionary.ExportedSymbolCount;
                refinementSegment.NewSymbolCount = refinementDictionary.Records.Count;
                refinementSegment.Dictionary = refinementDictionary;

                SegmentHeader refinementHeader = new SegmentHeader();
                refinementHeader.SegmentNumber = _serializationData.CurrentPageSegmentNumber;
                // The text region refers to the latest dictionary, so it uses the refinement
                // dictionary when one is written.
                symbolDictionarySegmentNumber = refinementHeader.SegmentNumber;
                refinementHeader.Type = SegmentType.SymbolDictionary;
                refinementHeader.PageAssociationSizeFlag = !_jbig2File.UseGlobalSymbolDictionary && _encodedPageCount > 255;
                refinementHeader.DeferredNonRetainFlag = false;
                refinementHeader.ReferredSegmentCount = 1u;
                refinementHeader.RetentionFlags = new byte[1] { 1 };
                refinementHeader.ReferredSegments = new List<int>();
                refinementHeader.ReferredSegments.Add(_serializationData.SymbolDictionarySegmentNumber);
                refinementHeader.PageAssociation = _jbig2File.UseGlobalSymbolDictionary ? 0 : _encodedPageCount;
                refinementSegment.Encode();
                refinementHeader.DataLength = refinementSegment.DataLength;
                refinementSegment.SegmentHeader = refinementHeader;

                if (_serializationData.EncodingMode == EncodingMode.Insert)
                {
                    // In insert mode InsertionIndex is advanced once for the refinement segment,
                    // as for the other segment kinds.
                    _serializationData.DocumentInfo.Insert(_serializationData.InsertionIndex++, refinementSegment);
                }
                else
                {
                    _serializationData.DocumentInfo.Add(refinementSegment);
                }
                _serializationData.CurrentPageSegmentNumber++;
                _serializationData.SymbolDictionarySegmentNumber = refinementHeader.SegmentNumber;
                _serializationData.CachedSymbolDictionary = refinementDictionary;

                // References to the symbols are dropped once the segment is stored, and the same
                // is done for the text region and generic region bitmaps, so that memory can be
                // freed.
                refinementSegment.InputSymbols = null;
                refinementSegment.Dictionary = null;
            }

            // text region segment
            Jbig2.JBIG2.TextRegion tr = new Jbig2.JBIG2.TextRegion(_serializationData);
            tr.Width = bitmap.Width;
            tr.Height = bitmap.Height;
            tr.X = 0;
            tr.Y = 0;
            tr.Flags = new Jbig2.JBIG2.TextRegion.TextRegionFlags(28);
            tr.InstanceCount = uq.InstanceCount;
            tr.SymbolInstances = uq;

            SegmentHeader textRegionHeader = new SegmentHeader();
            tr.SegmentHeader = textRegionHeader;
            textRegionHeader.SegmentNumber = _serializationData.CurrentPageSegmentNumber;
            textRegionHeader.Type = EncoderSettings.Lossy ? SegmentType.ImmediateTextRegion : SegmentType.ImmediateLosslessTextRegion;
            textRegionHeader.PageAssociationSizeFlag = _encodedPageCount > 255;
            textRegionHeader.DeferredNonRetainFlag = true;
            textRegionHeader.ReferredSegmentCount = 1u;
            textRegionHeader.ReferredSegments = new List<int>();
            textRegionHeader.ReferredSegments.Add(symbolDictionarySegmentNumber);
            textRegionHeader.RetentionFlags = new byte[1] { 2 };
            textRegionHeader.PageAssociation = _encodedPageCount;
            tr.Encode();
            textRegionHeader.DataLength = tr.DataLength;

            if (_serializationData.EncodingMode == EncodingMode.Insert)
                _serializationData.DocumentInfo.Insert(_serializationData.InsertionIndex++, tr);
            else
                _serializationData.DocumentInfo.Add(tr);
            _serializationData.CurrentPageSegmentNumber++;

            tr.SymbolInstances = null;
        }

        private void EncodeSymbolDictionary(Jbig2Bitmap bitmap, out SymbolDictionary sym, out ClassUniquenessRecord uq)
        {
            sym = new SymbolDictionary(EncoderSettings.Lossy, EncoderSettings.Inaccuracy, _serializationData.CachedSymbolDictionary);
            sym.SearchThreshold = EncoderSettings.SymbolDictionarySize;
            uq = new ClassUniquenessRecord();
            uq.CurrentEncodeBitmapIndex = 0;

            LoopState loopState = new LoopState(bitmap, 4, 70);
            int offsetBitmapX = 0;
            int offsetBitmapY = 0;
            while (offsetBitmapY < bitmap.Height)
            {
                Jbig2Bitmap subImageBitmap;
                if (loopState.SelectSubImage(
                                                    ref offsetBitmapX,
                                                    ref offsetBitmapY,
                                                    out subImageBitmap))
                {
                    int x;
                    int y;
                    SymbolRecordEncode record = sym.EncodeSymbol(subImageBitmap, out x, out y);

                    uq.AddRecord(record, loopState.LeftPlaneX + x, loopState.LeftPlaneY + y);
                }
            }
            // The image produced by the symbol scan replaces the page bitmap, so the generic
            // region encodes what that scan left.
            bitmap.Compose(loopState.EncodedImage, 0, 0, ComposeType.REPLACE);
            sym.SymbolDictEncodeFinished();
            uq.Finish(bitmap);
            // clean up
            GC.Collect();
        }

        private void EncodeImageRegion(Jbig2Bitmap bitmap)
        {
            Jbig2.JBIG2.GenericRegion gr = new Jbig2.JBIG2.GenericRegion(_serializationData);

            gr.Width = bitmap.Width;
            gr.Height = bitmap.Height;
            gr.X = 0;
            gr.Y = 0;
            Jbig2.JBIG2.GenericRegion.GenericRegionFlags value =
                new Jbig2.JBIG2.GenericRegion.GenericRegionFlags(EncoderSettings.UseMmr,
                    (byte)_jbig2File.GenericRegionTemplate,
                    EncoderSettings.UseTypicalPrediction);
            gr.Flags = value;
            gr.AdaptiveTemplatePixels = _jbig2File.AdaptiveTemplatePixels;
            // OR is the external combination operator, so the generic region is combined with
            // whatever the text region already drew.
            gr.ExternalCombinationOperator = ComposeType.OR;
            gr.Bitmap = bitmap;

            SegmentHeader header = new SegmentHeader();
            header.SegmentNumber = _serializationData.CurrentPageSegmentNumber;
            header.Type = EncoderSettings.Lossy ? SegmentType.ImmediateGenericRegion : SegmentType.ImmediateLosslessGenericRegion;
            header.PageAssociationSizeFlag = _encodedPageCount > 255;
            header.DeferredNonRetainFlag = true;
            header.ReferredSegmentCount = 0u;
            // An all-zero retention byte leaves nothing retained; RemovePage deletes such segments
            // with their page.
            header.RetentionFlags = new byte[1];
            header.ReferredSegments = new List<int>();
            header.PageAssociation = _encodedPageCount;
            gr.Encode();
            header.DataLength = gr.DataLength;
            gr.SegmentHeader = header;

            if (_serializationData.EncodingMode == EncodingMode.Insert)
                _serializationData.DocumentInfo.Insert(_serializationData.InsertionIndex++, gr);
            else
                _serializationData.DocumentInfo.Add(gr);
            _serializationData.CurrentPageSegmentNumber++;
            gr.Bitmap = null;
        }

        /// <summary>
        /// Encodes page information segment to JBIG2 and appends it to the collection of segments.
        /// </summary>
        /// <param name="bitmap">The page bitmap.</param>
        private void EncodePageInformation(Jbig2Bitmap bitmap)
        {
            // The increment comes first, so the 1-based page association written below equals the
            // new page's position.
            _encodedPageCount++;
            PageInformationSegment pis = new PageInformationSegment(_serializationData);
            pis.Width = bitmap.Width;
            pis.Height = bitmap.Height;
            pis.Resolution = bitmap.Resolution;
            PageInformationSegment.PageInformationFlags flags = pis.Flags;
            pis.IsAllPixelBlack = false;
            pis.DefaultCombinationOperator = ComposeType.OR;
            flags |= PageInformationSegment.PageInformationFlags.IsLossless;
            pis.Flags = flags;
            SegmentHeader header = new SegmentHeader();
            header.SegmentNumber = _serializationData.CurrentPageSegmentNumber;
            header.Type = SegmentType.PageInformation;
            // Page associations above 255 do not fit in one byte, so the wide page-association
            // field is chosen. The same test is repeated in every per-page segment header.
            header.PageAssociationSizeFlag = _encodedPageCount > 255;
            header.DeferredNonRetainFlag = true;
            header.ReferredSegmentCount = 0u;
            header.RetentionFlags = new byte[1];
            header.ReferredSegments = new List<int>();
            header.PageAssociation = _encodedPageCount;
            pis.Encode();
            header.DataLength = pis.DataLength;
            pis.SegmentHeader = header;

            if (_serializationData.EncodingMode == EncodingMode.Insert)
                _serializationData.DocumentInfo.Insert(_serializationData.InsertionIndex++, pis);
            else
                _serializationData.DocumentInfo.Add(pis);
            _serializationData.CurrentPageSegmentNumber++;
            Jbig2Page serializedImage = new Jbig2Page(pis, _serializationData);
            // _encodedPageCount was incremented just above, so the page goes to index count - 1.
            // In add mode this is the end of the list; in insert mode it is the insertion index
            // plus the pages already encoded in this call.
            _pages.Insert(_encodedPageCount - 1, serializedImage);
        }


        private void EndOfPage()
        {
            Jbig2.JBIG2.EndOfPage eop = new Jbig2.JBIG2.EndOfPage(_serializationData);

            SegmentHeader header = new SegmentHeader();
            header.SegmentNumber = _serializationData.CurrentPageSegmentNumber;
            header.Type = SegmentType.EndOfPage;
            header.PageAssociationSizeFlag = _encodedPageCount > 255;
            header.DeferredNonRetainFlag = true;
            header.ReferredSegmentCount = 0u;
            header.RetentionFlags = new byte[1];
            header.ReferredSegments = new List<int>();
            header.PageAssociation = _encodedPageCount;
            // The end-of-page segment carries no data.
            header.DataLength = 0;
            eop.SegmentHeader = header;

            if (_serializationData.EncodingMode == EncodingMode.Insert)
                _serializationData.DocumentInfo.Insert(_serializationData.InsertionIndex++, eop);
            else
                _serializationData.DocumentInfo.Add(eop);
            _serializationData.CurrentPageSegmentNumber++;
        }

        #endregion


        #region EVENTS OF JBIG2 IMAGE

        private void jbig2File_PageSaving(object sender, ImageSavingEventArgs e)
        {
            // raise PageEncoding event
            OnPageEncoding(EventArgs.Empty);
        }

        private void jbig2File_PageSavingProgress(object sender, ProgressEventArgs e)
        {
            // raise PageEncodingProgress event
            OnPageEncodingProgress(e);
        }

        private void jbig2File_PageSaved(object sender, ImageSavedEventArgs e)
        {
            // raise PageEncoded event
            OnPageEncoded(EventArgs.Empty);
        }

        private void jbig2File_PageCollectionSaving(object sender, ImageCollectionSavingEventArgs e)
        {
            // raise PageCollectionEncoding event
            OnPageCollectionEncoding(EventArgs.Empty);
        }

        private void jbig2File_PageCollectionSavingProgress(object sender, ImageCollectionSavingProgressEventArgs e)
        {
            // raise PageCollectionEncodingProgress event
            OnPageCollectionEncodingProgress(e);
        }

        private void jbig2File_PageCollectionSaved(object sender, ImageCollectionSavedEventArgs e)
        {
            // raise PageCollectionEncoded event
            OnPageCollectionEncoded(EventArgs.Empty);
        }

        #endregion

        #endregion
    }
}
