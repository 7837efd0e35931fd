using System;
using System.Collections.Generic;

using Vintasoft.Imaging.Codecs.Decoders;
using Vintasoft.Imaging.Codecs.Encoders;
using Vintasoft.Imaging.Codecs.Jbig2;
using Vintasoft.Imaging.ImageProcessing;
using Vintasoft.Imaging.Utils;

using App.Resources;

using PageFlags = App.Resources.PageInformationSegment.PageFlags;

namespace Vintasoft.Imaging.Codecs.ImageFiles.Jbig2
{
    /// <summary>
    /// The collection of JBIG2 pages from JBIG2 image file.
    /// </summary>
	public sealed class Jbig2PageCollection : ImagePageCollection<Jbig2Page>
	{
        #region Fields

        /// <summary>
        /// The JBIG2 image file.
        /// </summary>
        private Jbig2File _owner;

        /// <summary>
        /// The JBIG2 file encoding state.
        /// </summary>
        private Jbig2EncodingState _encodeContext;

        /// <summary>
        /// Index in the segment list, where the next generated segment must be inserted.
        /// </summary>
        private int _segmentInsertIndex;

        /// <summary>
        /// Number of current page in file.
        /// </summary>
        private int _pageNumber;

        /// <summary>
        /// The segment number.
        /// </summary>
        private int _segmentNumber;

        /// <summary>
        /// The collection of JBIG2 pages.
        /// </summary>
        private List<Jbig2Page> _pages = new List<Jbig2Page>();

        /// <summary>
        /// Settings of JBIG2 encoder.
        /// </summary>
        private Jbig2EncoderSettings _encoderSettings = new Jbig2EncoderSettings();

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Jbig2PageCollection"/> class.
        /// </summary>
        /// <param name="owner">The JBIG2 image file.</param>
        /// <param name="encodingState">The JBIG2 file encoding state.</param>
        internal Jbig2PageCollection(Jbig2File owner, Jbig2EncodingState encodingState)
        {
            // if JBIG2 image file is not specified
            if (owner == null)
                // generate exception
                throw new ArgumentNullException(StringTable.DecodeString15());

            // if JBIG2 file encoding state is not specified
            if (encodingState == null)
                // generate exception
                throw new ArgumentNullException(StringTable.DecodeString16());

            // set Jbig2File object
            _owner = owner;

            // store reference to JBIG2 file encoding state
            _encodeContext = encodingState;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets or sets <see cref="Jbig2Page"/> element at the specified index.
        /// </summary>
		public override Jbig2Page this[int index]
		{
            // The index is not range-checked here; an index outside the list throws from the
            // underlying list.
            get
            {
                // return a JBIG2 page at the specified index
                return _pages[index];
            }
            // Assigning the same page, or an index at or past Count, does nothing. The new page is
            // inserted first so the old one moves to index + 1 and is removed from there.
            set
            {
                // if page is updated and page was changed
                if (index < _pages.Count && _pages[index] != value)
                {
                    // insert specified page to specified index
                    Insert(index, value);

                    // remove old JBIG2 page
                    RemoveAt(index + 1);
                }
            }
		}

        /// <summary>
        /// Gets a count of elements actually contained in this collection.
        /// </summary>
        /// <returns>
		/// A count of elements actually contained in this collection.
        /// </returns>
		public override int Count
		{
            // The count comes from the page list, not from the segment list, so it can differ from
            // the number of stored segments.
            get
            {
                // return a number of JBIG2 pages
                return _pages.Count;
            }
		}

        /// <summary>
        /// Gets or sets the settings of JBIG2 encoder.
        /// </summary>
        /// <returns>
		/// Settings of JBIG2 encoder.
        /// </returns>
		public Jbig2EncoderSettings EncoderSettings
		{
		    get
		    {
                return _encoderSettings;
            }
            // A null value is rejected so later encoding can always read the settings without a
            // null check.
            set
            {
                // if JBIG2 encoder settings is not defined
                if (value == null)
                    // generate exception
                    throw new ArgumentNullException(StringTable.DecodeEncoderSettingsIsNull());

                _encoderSettings = value;
            }
		}

        #endregion



        #region Methods

        #region PUBLIC

        /// <summary>
        /// Adds <see cref="Jbig2Page"/> to the end of collection.
        /// </summary>
        /// <param name="page">The <see cref="Jbig2Page"/> to add.</param>
        public override void Add(Jbig2Page page)
        {
            // The page is re-encoded from its decoded image; the temporary image is disposed once
            // it has been added.
            using (VintasoftImage image = page.GetImage())
                base.Add(image);
        }

        /// <summary>
        /// Adds <see cref="VintasoftImage"/> to the end of collection.
        /// </summary>
        /// <param name="image">The <see cref="VintasoftImage"/> to add.</param>
        /// <param name="progressController">The progress controller.</param>
        public override void Add(VintasoftImage image, IProgressController progressController)
        {
            // if image is not defined
            if (image == null)
                // generate exception
                throw new ArgumentNullException(StringTable.DecodeString07());

            // create new collection
            using(ImageCollection imageCollection = new ImageCollection())
            {
                // A single image is wrapped in a collection so that every add path goes through
                // the same collection-based insert.
                imageCollection.Add(image);
                Add(imageCollection, progressController);
            }
        }

        /// <summary>
        /// Adds <see cref="ImageCollection"/> to the end of collection.
        /// </summary>
        /// <param name="images">The collection of images.</param>
        /// <param name="progressController">The progress controller.</param>
        /// <exception cref="ArgumentNullException">Image list was not specified.</exception>
        /// <exception cref="DecoderException">Error occurs when decoding image.</exception>
        public override void Add(ImageCollection images, IProgressController progressController)
        {
            // if image list is not defined
            if (images == null)
                // generate exception
                throw new ArgumentNullException(StringTable.DecodeString04());

            // if image list is not empty
            if (images.Count > 0)
                Insert(images, this.Count, progressController);
        }

        /// <summary>
        /// Inserts <see cref="Jbig2Page"/> to the specified index of the collection.
        /// </summary>
        /// <param name="index">The insertion point.</param>
        /// <param name="page">The <see cref="Jbig2Page"/> to add.</param>
        public override void Insert(int index, Jbig2Page page)
        {
            // As with Add, the page is decoded to an image and encoded again at the target index.
            using (VintasoftImage image = page.GetImage())
                base.Insert(index, image);
        }

        /// <summary>
        /// Adds <see cref="VintasoftImage"/> to the specified index of the collection.
        /// </summary>
        /// <param name="index">The insertion point.</param>
        /// <param name="image">The <see cref="VintasoftImage"/> to add.</param>
        /// <param name="progressController">The progress controller.</param>
        public override void Insert(int index, VintasoftImage image, IProgressController progressController)
        {
            // if image is not defined
            if (image == null)
                // generate exception
                throw new ArgumentNullException(StringTable.DecodeString07());


            // if index is not in allowed interval
            if (index < 0 || index > Count)
                // generate exception
                throw new ArgumentOutOfRangeException(StringTable.DecodeString13());

            // create new collection
            using(ImageCollection imageCollection = new ImageCollection())
            {
                // A single image is wrapped in a collection so insertion and segment renumbering
                // happen in one place.
                imageCollection.Add(image);
                Insert(index, imageCollection, progressController);
            }
        }

        /// <summary>
        /// Adds <see cref="ImageCollection"/> to the specified index of the collection.
        /// </summary>
        /// <param name="index">The insertion point.</param>
        /// <param name="images">The collection of images.</param>
        /// <param name="progressController">The progress controller.</param>
        /// <exception cref="ArgumentNullException">Image list was not specified.</exception>
        /// <exception cref="DecoderException">Error occurs when decoding image.</exception>
        public override void Insert(int index, ImageCollection images, IProgressController progressController)
        {
            // if image list is not defined
            if (images == null)
                // generate exception
                throw new ArgumentNullException(StringTable.DecodeString04());

            // if index is not in allowed interval
            if (index < 0 || index > Count)
                // generate exception
                throw new ArgumentOutOfRangeException(StringTable.DecodeString13());

            // if image list is not empty
            if (images.Count > 0)
                // insert images from collection to this collection
                Insert(images, index, progressController);
        }

        /// <summary>
        /// Removes specified JBIG2 page from the collection.
        /// </summary>
        /// <param name="page">The <see cref="Jbig2Page"/> to remove.</param>
        public override bool Remove(Jbig2Page page)
        {
            // if page is not defined
            if (page == null)
                // generate exception
                throw new ArgumentNullException(StringTable.DecodeString14());

            // get index of image
            int index = _pages.IndexOf(page);

            // if image is found
            if (index >= 0)
            {
                // remove image at specified index
                RemoveAt(index);
                // Only the first occurrence of the page is removed.
                return true;
            }
            else
                // return false, because image was not removed
                return false;
        }

        /// <summary>
        /// Removes JBIG2 page from the specified index of the collection.
        /// </summary>
        /// <param name="index">The deletion point.</param>
        public override void RemoveAt(int index)
        {
            // if specified index of page is out of range
            if (index < 0 || index + 1 > Count)
                // generate exception
                throw new ArgumentOutOfRangeException(StringTable.DecodeString13());

            // remove one page from specified index
            RemovePages(index, 1);
        }

        /// <summary>
        /// Removes elements from the specified start index in collection of the specified count.
        /// </summary>
        /// <param name="index">The deletion point.</param>
        /// <param name="count">The count of elements to delete.</param>
		public override void RemoveAt(int index, int count)
		{
            // if index and count of pages is out of allowed range
            if (index < 0 || index >= Count)
                // generate exception
                throw new ArgumentOutOfRangeException(StringTable.DecodeString13());
            // Count must be at least one and the range must end within the collection; for
            // example, index 3 with count 2 needs at least 5 pages.
            if (count < 1 || index + count > Count)
                // generate exception
                throw new ArgumentOutOfRangeException(StringTable.DecodeString12());

            // remove JBIG2 pages from specified index
            RemovePages(index, count);
		}

        /// <summary>
        /// Clears the collection.
        /// </summary>
		public override void Clear()
        {
            // Segment numbering restarts at the first segment of the first page, so segments
            // written before that page keep their numbers.
            if (_pages.Count > 0)
            {
                // set the next segment number to the first segment of first page
                _encodeContext.SetNextSegmentNumber(_pages[0].PageSegmentNumber);
                // The segment list is cleared before the page list so the two are never left
                // describing different content.
                _encodeContext.ClearSegments();
                _pages.Clear();
            }
        }

        /// <summary>
        /// Determines whether the collection contains a specific value.
        /// </summary>
        /// <param name="item">The <see cref="Jbig2Page"/> object to locate in the collection.</param>
        /// <returns>
        /// true if item is found in the collection; otherwise, false.
        /// </returns>
		public override bool Contains(Jbig2Page item)
		{
            // return information about presence of page in the collection
            return _pages.Contains(item);
		}

        /// <summary>
        /// Copies the collection to an array, starting at the array index.
        /// </summary>
        /// <param name="array">Array to copy items to.</param>
        /// <param name="arrayIndex">The zero-based index in array at which copying begins.</param>
		public override void CopyTo(Jbig2Page[] array, int arrayIndex)
		{
            // copy the collection to array
            _pages.CopyTo(array, arrayIndex);
		}

        /// <summary>
        /// Returns an enumerator that iterates through the JBIG2 page collection.
        /// </summary>
        /// <returns>
        /// An enumerator that can be used to iterate through the collection.
        /// </returns>
        public override IEnumerator<Jbig2Page> GetEnumerator()
        {
            // The enumerator belongs to the inner list; changing the collection while enumerating
            // makes the next move throw.
            return _pages.GetEnumerator();
        }

        /// <summary>
        /// Determines the index of a specific item in the collection.
        /// </summary>
        /// <param name="item">The object to locate in the collection.</param>
        /// <returns>
        /// The index of item if found in the collection; otherwise, -1.
        /// </returns>
		public override int IndexOf(Jbig2Page item)
		{
            // return information about index of page in the collection
            return _pages.IndexOf(item);
		}
        #endregion

        #region INTERNAL

        /// <summary>
        /// Returns the number of current page in file.
        /// </summary>
        internal int GetPageNumber()
        {
            // The value is one-based after a page information segment is written, because
            // WritePageInformationSegment increments it first.
            return _pageNumber;
        }

        /// <summary>
        /// Sets the number of current page in file.
        /// </summary>
        /// <param name="pageNumber">The page number.</param>
        internal void SetPageNumber(int pageNumber)
        {
            // Callers must keep this consistent with the pages list, since the next page is
            // inserted at this value.
            _pageNumber = pageNumber;
        }

        /// <summary>
        /// Returns the segment number.
        /// </summary>
        internal int GetSegmentNumber()
        {
            // This is a stored value only; this class assigns segment numbers through the encoding
            // state instead.
            return _segmentNumber;
        }

        /// <summary>
        /// Sets the segment number.
        /// </summary>
        /// <param name="segmentNumber">The segment number.</param>
        internal void SetSegmentNumber(int segmentNumber)
        {
            _segmentNumber = segmentNumber;
        }

        /// <summary>
        /// Adds specified JBIG2 page into the collection.
        /// </summary>
        /// <param name="page">The JBIG2 page.</param>
        internal void AddPage(Jbig2Page page)
        {
            // Only the list is changed; no segments are created or renumbered.
            _pages.Add(page);
        }

        /// <summary>
        /// Moves specified JBIG2 page into specified position of the collection.
        /// </summary>
        /// <param name="page">The JBIG2 page.</param>
        /// <param name="index">Index of page.</param>
        internal void MovePage(Jbig2Page page, int index)
        {
            // Nothing happens when the page is already at the target index.
            if (IndexOf(page) != index)
            {
                // The image is taken before removal, because removal deletes the page's segments.
                using (VintasoftImage image = page.GetImage())
                {
                    // After the removal, later indices shift down by one, so the index is used as
                    // a position in the shortened collection.
                    Remove(page);
                    base.Insert(index, image);
                }
            }
        }

        /// <summary>
        /// Removes the JBIG2 page from the specified position of the collection.
        /// </summary>
        /// <param name="index">The index of JBIG2 page object.</param>
        internal void RemovePageAt(int index)
        {
            // Only the list entry is removed; the page's segments stay in the encoding state.
            _pages.RemoveAt(index);
        }

        /// <summary>
        /// Clears list of JBIG2 pages from the collection.
        /// </summary>
        internal void ClearPages()
        {
            // Only the list is cleared; segments and numbering are left unchanged.
            _pages.Clear();
        }

        /// <summary>
        /// Encodes the specified image and adds it into this collection.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <param name="index">Index of image frame.</param>
        /// <param name="blackWhiteConverter">The command which converts image into black-white format.</param>
        /// <param name="progressController">The progress controller.</param>
        /// <returns>
        /// <b>true</b> if image is encoded; <b>false</b> if encoding is stopped.
        /// </returns>
        internal bool TryEncodePage(VintasoftImage image, int index, ChangePixelFormatToBlackWhiteCommand blackWhiteConverter, IProgressController progressController)
        {
            // value, which indicates how many stages were executed in progress
            int executedStages = 0;

            // maximum number of stages
            int totalStages = 11;
            // Progress stages: 1 start step, 10 for the generic region, 26 more with a symbol
            // dictionary (1 trim step and 25 text steps), and 5 for colour conversion. For
            // example, a colour page with a dictionary gives 11 + 26 + 5 = 42 stages.
            if (EncoderSettings.UseSymbolDictionary)
                totalStages += 26;

            // determine whether source image is color image
            bool isColorImage;
            // This flag tells the bitmap whether a set bit means black; colour input is converted
            // so that black is one.
            bool isBlackIsOne;
            Palette palette;
            switch (image.PixelFormat)
            {
                // For one-bit images, only a palette that maps to plain or inverted black and
                // white is accepted; any other palette throws.
                case PixelFormat.BlackWhite:
                case PixelFormat.Indexed1:
                    isColorImage = false;
                    // The palette is cloned so the conversion does not change the caller's image.
                    palette = image.Palette.Clone();
                    palette.ConvertToBlackWhiteColors();
                    if (palette.IsBlackWhite)
                        isBlackIsOne = true;
                    else if (palette.IsBlackWhiteInverted)
                        isBlackIsOne = false;
                    else
                        throw new Exception();
                    // One-bit images are used as they are, without conversion.
                    break;
                // Every other pixel format is treated as colour and binarized.
                default:
                    isColorImage = true;
                    isBlackIsOne = true;
                    break;
            }

            // The extra 5 stages match the 5 progress steps reported after binarization.
            if (isColorImage)
                totalStages += 5;

            // if progress controller is defined
            if (progressController != null)
                // start progress
                progressController.Start(totalStages);

            ///////////////////////////////////////////////////////////////////

            // increase executed stages by one
            executedStages++;

            // if progress controller is defined and we should stop progress
            if (progressController != null && !progressController.NextStage(this, true))
                // stop
                return false;

            ///////////////////////////////////////////////////////////////////
            // Perform pretreatment

            // preliminary transformed image
            VintasoftImage newImage = null;

            // tag, which indicates that the image should be disposed
            bool disposeNewImage = false;

            // tag, which indicates that we should not use the Backround fill-in
            bool ignoreBackroundFillIn = false;

            // The colour image is cloned so that in-place binarization leaves the caller's image
            // unchanged.
            if (isColorImage)
            {
                // This flag is always false here, so a colour image is always cloned.
                if (!ignoreBackroundFillIn)
                {
                    // The clone is owned by this method and is disposed after the bitmap is built.
                    newImage = (VintasoftImage)image.Clone();
                    disposeNewImage = true;
                }

                // Binarization modifies the clone in place.
                blackWhiteConverter.ExecuteInPlace(newImage);

                // The stage counter advances by 5 even without a controller, so the final catch-up
                // loop stays correct.
                executedStages += 5;
                // if progress controller is defined
                if (progressController != null)
                    // update progress of processing
                    for (int i = 0; i < 5; ++i)
                        // if progress state object should be stopped
                        if (!progressController.NextStage(this, 1.0f, true))
                            // stop
                            return false;
            }
            else if (!ignoreBackroundFillIn)
            {
                // One-bit images are read directly; they are not disposed here because the caller
                // owns them.
                newImage = image;
            }

            // create bitmap of page
            BinaryBitmap pageBitmap = new BinaryBitmap(newImage, isBlackIsOne);

            // if image must be disposed
            if (disposeNewImage)
                // dispose image
                newImage.Dispose();

            // clear reference to image
            newImage = null;

            // A dictionary carried over from earlier pages is trimmed or dropped so memory stays
            // within the configured size.
            if (_encodeContext.GetSymbolDictionary() != null)
            {
                // Trimming is considered every 50 pages and a full reset every 100 pages, but only
                // when the target index is far enough ahead.
                const int clearStep = 50;
                // the level of symbol dictionary reduction
                int trimLevel = 1;

                // Dropping the dictionary also clears its segment number, so the next dictionary
                // segment refers to no earlier one.
                if (_pageNumber % 100 == 0 && _pageNumber + clearStep < index)
                {
                    // clear symbol dictionary
                    _encodeContext.SetSymbolDictionary(null);
                    // A value of -1 means no earlier dictionary segment exists to refer to.
                    _encodeContext.SetSymbolDictionarySegmentNumber(-1);
                }
                else
                {
                    // if page number is multiple of 50
                    if (_pageNumber % clearStep == 0 &&
                        _pageNumber + clearStep / 2 < index)
                    {
                        // reduce the symbol dictionary
                        SymbolDictionary.TrimSymbols(_encodeContext.GetSymbolDictionary().GetSymbols(), trimLevel++);

                        // A collection is forced after trimming so the released symbol bitmaps are
                        // reclaimed before encoding continues.
                        GC.Collect();
                    }
                    // For an embedded stream, an oversized dictionary is dropped entirely instead
                    // of being trimmed step by step.
                    if (_owner.FileHeader.GetIsEmbeddedStream() &&
                        SymbolDictionary.GetUsedMemory(_encodeContext.GetSymbolDictionary().GetSymbols()) > EncoderSettings.SymbolDictionarySize)
                    {
                        // clear symbol dictionary
                        _encodeContext.SetSymbolDictionary(null);
                        // With no earlier dictionary segment, the new dictionary starts with no
                        // input symbols.
                        _encodeContext.SetSymbolDictionarySegmentNumber(-1);
                    }
                    else
                    {
                        // reduce the symbol dictionary while it uses too much memory
                        while (SymbolDictionary.GetUsedMemory(_encodeContext.GetSymbolDictionary().GetSymbols()) > EncoderSettings.SymbolDictionarySize)
                            SymbolDictionary.TrimSymbols(_encodeContext.GetSymbolDictionary().GetSymbols(), trimLevel++);
                    }
                }
                // This stage is counted only when a carried-over dictionary existed.
                executedStages++;

                // if progress state object should be stopped
                if (progressController != null && !progressController.NextStage(this, 1.0f, true))
                    // stop
                    return false;
            }

            // add page information segment
            WritePageInformationSegment(pageBitmap);

            // Symbols are taken out of the page bitmap here, so the generic region written next
            // encodes only what is left over.
            if (EncoderSettings.UseSymbolDictionary)
            {
                // add symbol dictionary and text region
                WriteSymbolDictionaryRegionSegment(pageBitmap);

                // The 25 steps are reported after writing, so stopping at this point still leaves
                // the dictionary and text segments in the list.
                executedStages += 25;
                // if progress controller is defined
                if (progressController != null)
                    // update progress
                    for (int i = 0; i < 25; ++i)
                        // if progress state object should be stopped
                        if (!progressController.NextStage(this, 1.0f, true))
                            // stop
                            return false;
            }

            // add generic region segment
            WriteGenericRegionSegment(pageBitmap);

            // Stopping after this point returns false before end of page is written, leaving the
            // page without an end-of-page segment.
            executedStages += 10;
            // if progress controller is defined
            if (progressController != null)
                // update progress
                for (int i = 0; i < 10; ++i)
                    // if progress state object should be stopped
                    if (!progressController.NextStage(this, 1.0f, true))
                        // stop
                        return false;


            // add end of page
            WriteEndOfPage();

            // complete the remaining stages
            if (executedStages < totalStages && progressController != null)
                for (int i = 0; i < totalStages - executedStages; ++i)
                    // if progress state object should be stopped
                    if (!progressController.NextStage(this, 1.0f, true))
                        // stop
                        return false;

            ///////////////////////////////////////////////////////////////////

            // if progress controller is defined
            if (progressController != null)
                // finish progress
                progressController.Finish(image);

            // image was successfully encoded
            return true;
        }

        /// <summary>
        /// Adds segments with page information, symbol dictionary, text content and end of page
        /// into JBIG2 file.
        /// </summary>
        /// <param name="image">The <see cref="VintasoftImage"/> object.</param>
        /// <param name="blackWhiteConverter">The image converter.</param>
        /// <param name="progressController">The progress controller.</param>
        internal void AppendEncodedPage(VintasoftImage image, ChangePixelFormatToBlackWhiteCommand blackWhiteConverter, IProgressController progressController)
        {
            // calculate initial insertion index of segments
            _segmentInsertIndex = _encodeContext.GetSegments().Count;

            // encode image and add generated segments to image file
            TryEncodePage(image, this.Count + 1, blackWhiteConverter, progressController);
        }

        #endregion

        #region PRIVATE

        /// <summary>
        /// Inserts collection of images to the specified collection.
        /// </summary>
        /// <param name="images">The collection of images to insert.</param>
        /// <param name="index">The index.</param>
        /// <param name="progressController">The progress controller.</param>
        private void Insert(ImageCollection images, int index, IProgressController progressController)
        {
            // determine whether new image or frame is added to the end of file
            bool addAtEnd = index == this.Count;
            // set page number
            this._pageNumber = index;

            // specifies initial number of next segment
            int globalInformation = -1;

            // Appending continues numbering after the last existing segment; inserting reuses the
            // numbers from the first segment of the page currently at the index.
            if (addAtEnd)
            {
                // The new page is set up in the encoding state before any segment numbers are
                // chosen.
                _encodeContext.CreateNewPage();
                // With no segments, numbering starts at 0.
                if (_encodeContext.GetSegments().Count > 0)
                    _encodeContext.SetNextSegmentNumber(_encodeContext.GetSegments()[_encodeContext.GetSegments().Count - 1].GetHeader().GetSegmentNumber() + 1);
                else
                    _encodeContext.SetNextSegmentNumber(0);

                // Segments for an appended page go to the end of the list.
                _segmentInsertIndex = _encodeContext.GetSegments().Count;
            }
            else
            {
                // set number of next segment
                _encodeContext.SetNextSegmentNumber(_pages[index].PageSegmentNumber);

                // remember initial number of next segment
                globalInformation = _encodeContext.GetNextSegmentNumber();

                // set insertion index of segments
                _segmentInsertIndex = _encodeContext.GetSegmentIndex(_encodeContext.GetNextSegmentNumber());
            }

            // there are no symbol dictionary segment
            _encodeContext.SetSymbolDictionarySegmentNumber(-1);
            // there are no symbol dictionary
            _encodeContext.SetSymbolDictionary(null);

            // add images to file
            AddImages(images, progressController);

            // if page should be inserted
            if (!addAtEnd)
            {
                // update segments
                UpdatePagesInformation(_encodeContext.GetNextSegmentNumber(), globalInformation, _encodeContext.GetNextSegmentNumber() - globalInformation,
                    images.Count);
            }

        }

        /// <summary>
        /// Removes specified count of pages from specified index of collection.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="count">The count.</param>
        private void RemovePages(int index, int count)
        {
            // if specified count of elements is less than 1
            if (count < 1)
                // return
                return;

            // index of last removed element in collection
            int lastIndex = index + count - 1;

            // if index is not in specified range
            if (index < 0 || index >= Count)
                // generate exception
                throw new ArgumentOutOfRangeException(StringTable.DecodeString11());
            // if last index is not in specified range
            if (lastIndex < 0 || lastIndex >= Count)
                // generate exception
                throw new ArgumentOutOfRangeException(StringTable.DecodeString12());

            // if first index is greater than last index
            if (index > lastIndex)
                // return
                return;

            // if collection is empty
            if (_encodeContext.GetSegments().Count == 0)
                return;

            // number of first segment of first removed page
            int segmentPosition = this._pages[index].PageSegmentNumber;

            // number of first segment after removed pages
            int oldStartPageNumber;
            if (lastIndex + 1 < Count)
                oldStartPageNumber = this._pages[lastIndex + 1].PageSegmentNumber;
            else
                oldStartPageNumber = _encodeContext.GetSegments()[_encodeContext.GetSegments().Count - 1].GetHeader().GetSegmentNumber() + 1;

            // number of removed segments
            int removedSegments = 0;

            // set number of next segment
            _encodeContext.SetNextSegmentNumber(_pages[index].PageSegmentNumber);

            // remove segments, associated with specified pages
            for (int i = 0; i < _encodeContext.GetSegments().Count; i++)
            {
                // get segment header
                SegmentHeader segmentHeader = _encodeContext.GetSegments()[i].GetHeader();

                // if segment is associated with removed page
                if (segmentHeader.GetPageAssociation() >= index + 1 && segmentHeader.GetPageAssociation() <= lastIndex + 1)
                {
                    // set a tag - segment, which should be removed
                    bool removeCurrentSegment = true;
                    // for each retain bits of segment
                    foreach (byte retainBits in segmentHeader.GetRetainBits())
                    {
                        // if segment must be retained
                        if ((retainBits & 1) > 0)
                        {
                            // set a tag - do not remove this segment
                            removeCurrentSegment = false;
                            break;
                        }
                    }

                    if (removeCurrentSegment)
                    {
                        _encodeContext.GetSegments().RemoveAt(i);
                        i--;
                        removedSegments++;
                    }
                    else
                    {
                        // segment is not associated with any page
                        segmentHeader.SetPageAssociation(0);

                        // change type of immediate region segment to intermediate region segment
                        switch (segmentHeader.GetSegmentType())
                        {
                            case RecordTag.ImmediateTextRegion:
                            case RecordTag.ImmediateLosslessTextRegion:
                                segmentHeader.SetSegmentType(RecordTag.IntermediateTextRegion);
                                continue;
                            case RecordTag.ImmediateHalftoneRegion:
                            case RecordTag.ImmediateLosslessHalftoneRegion:
                                segmentHeader.SetSegmentType(RecordTag.IntermediateHalftoneRegion);
                                continue;
                            case RecordTag.ImmediateGenericRegion:
                            case RecordTag.ImmediateLosslessGenericRegion:
                                segmentHeader.SetSegmentType(RecordTag.IntermediateGenericRegion);
                                continue;
                            case RecordTag.ImmediateGenericRefinementRegion:
                            case RecordTag.ImmediateLosslessGenericRefinementRegion:
                                segmentHeader.SetSegmentType(RecordTag.IntermediateGenericRefinementRegion);
                                continue;
                            case RecordTag.PageInformation:
                            case RecordTag.EndOfPage:
                            case RecordTag.EndOfStripe:
                                // remove current segment
                                break;
                            default:
                                // do nothing
                                continue;
                        }

                        _encodeContext.GetSegments().RemoveAt(i);
                        i--;
                    }
                }
            }

            // remove specified pages from collection
            for (int i = index; i <= lastIndex; i++)
                RemovePageAt(index);

            // update segments
            UpdatePagesInformation(segmentPosition, oldStartPageNumber, -removedSegments, index - lastIndex - 1);
        }

        /// <summary>
        /// Encodes images of collection and adds them into this collection.
        /// </summary>
        /// <param name="images">The collection of images.</param>
        /// <param name="progressController">The progress controller.</param>
        /// <returns>
        /// <b>true</b> if images are added; <b>false</b> if adding is stopped.
        /// </returns>
        private bool AddImages(ImageCollection images, IProgressController progressController)
        {
            // if progress controller is defined
            if (progressController != null)
                // start progress
                progressController.Start(images.Count);

            // The index passed on is the count after adding, and is compared with the page number
            // in the symbol dictionary trimming rules.
            int imageIndex = Count + images.Count;
            // One binarization command is shared by every image in the batch.
            ChangePixelFormatToBlackWhiteCommand blackWhiteConverter = EncoderSettings.BinarizationCommand;

            // Returning false on a stop leaves the pages already encoded in place; the caller does
            // not renumber the segments in that case.
            for (int i = 0; i < images.Count; i++)
            {
                // Pages are numbered one after another from _pageNumber, which each page
                // information segment increments.
                VintasoftImage image = images[i];

                // if progress controller is defined and we should stop progress
                if (progressController != null && !progressController.NextStage(image, true))
                    return false;

                // The image is locked so it is not changed by another thread during encoding.
                lock (image)
                {
                    // A child progress controller is made for each image, so each page's stages
                    // are reported within its own step.
                    if (!TryEncodePage(image, imageIndex, blackWhiteConverter, ProgressControllerStepsConverter.CreateProgressController(progressController, image)))
                        return false;
                }

                // free memory
                if (i % 50 == 0)
                    GC.Collect();
            }

            // if progress controller is defined
            if (progressController != null)
                // finish progress
                progressController.Finish(this);

            // The caller ignores this result.
            return true;
        }

        /// <summary>
        /// Writes the symbol dictionary segments and the text region segment.
        /// </summary>
        /// <param name="sourceImage">The bitmap of page.</param>
        private void WriteSymbolDictionaryRegionSegment(BinaryBitmap sourceImage)
        {
            // symbol dictionary of page
            SymbolDictionary symbolDictionary;
            // encoder of symbol instances
            SymbolInstanceEncoder instanceEncoder;
            // searches for the symbols on the page
            EncodePageSymbols(sourceImage, out symbolDictionary, out instanceEncoder);

            // if no symbol is found, then don't need to create the symbol dictionary 
            // and symbol text region segments in file
            if (symbolDictionary.GetSymbols().Count == 0)
                return;

            // create symbol dictionary 
            SymbolDictionarySegment symbolDictionaryRegion = new SymbolDictionarySegment(_encodeContext);

            // set symbol dictionary properties
            symbolDictionaryRegion.SetFlags(new SymbolDictionaryFlags(0));
            // Adaptive and refinement templates come from the owning file, so every dictionary
            // segment uses the same ones.
            symbolDictionaryRegion.SetAdaptiveTemplate(_owner.GenericRegionAdaptivePixels);
            symbolDictionaryRegion.SetRefinementTemplate(_owner.RefinementRegionAdaptivePixels);
            // Input symbols are the previous dictionary's symbols, or none when the chain starts
            // again.
            if (_encodeContext.GetSymbolDictionary() == null)
                symbolDictionaryRegion.SetInputSymbols(new BinaryBitmap[0]);
            else
                symbolDictionaryRegion.SetInputSymbols(_encodeContext.GetSymbolDictionary().GetSymbols().ToArray());
            // Only new symbols are coded, but all of the dictionary's symbols are exported, so
            // later pages can refer to them.
            symbolDictionaryRegion.SetNewSymbolCount(symbolDictionary.GetNewSymbolCount());
            symbolDictionaryRegion.SetExportedSymbolCount(symbolDictionary.GetSymbols().Count);
            symbolDictionaryRegion.SetDictionary(symbolDictionary);

            // create new segment header symbol dictionary
            SegmentHeader symbolHeader = new SegmentHeader();
            // The dictionary number is kept so the text region can refer to it; the refinement
            // dictionary replaces it when one is written.
            symbolHeader.SetSegmentNumber(_encodeContext.GetNextSegmentNumber());
            // number of the segment, to which the text region refers
            int dictionarySegmentNumber = symbolHeader.GetSegmentNumber();
            symbolHeader.SetSegmentType(RecordTag.SymbolDictionary);
            // A large page association is used only for a page-bound dictionary on page numbers above 255.
            symbolHeader.SetLargePageAssociation(!_owner.UpdateGlobalSegments && _pageNumber > 255);
            symbolHeader.SetRetainFlag(false);
            // The referred count is 1 only when an earlier dictionary segment exists, and must
            // match the list built below.
            symbolHeader.SetReferredSegmentCount(_encodeContext.GetSymbolDictionarySegmentNumber() < 0 ? 0u : 1u);
            // A set low retain bit keeps this segment when its page is removed; RemovePages only
            // unlinks it from the page.
            symbolHeader.SetRetainBits(new byte[] { 1 });
            symbolHeader.SetReferredSegments(new List<int>());
            // refer to the previous symbol dictionary
            if (_encodeContext.GetSymbolDictionarySegmentNumber() >= 0)
                symbolHeader.GetReferredSegments().Add(_encodeContext.GetSymbolDictionarySegmentNumber());
            // A global dictionary gets page association 0, so it is not tied to one page.
            symbolHeader.SetPageAssociation(_owner.UpdateGlobalSegments ? 0 : _pageNumber);
            // The header is set only after every field is filled.
            symbolDictionaryRegion.SetHeader(symbolHeader);

            // add segment to file
            _encodeContext.GetSegments().Insert(_segmentInsertIndex++, symbolDictionaryRegion);
            // Each inserted segment takes the next number and moves the insert index by one, so
            // list order follows number order.
            _encodeContext.SetNextSegmentNumber(_encodeContext.GetNextSegmentNumber() + 1);

            // Later pages chain from this dictionary segment.
            _encodeContext.SetSymbolDictionarySegmentNumber(symbolHeader.GetSegmentNumber());
            _encodeContext.SetSymbolDictionary(symbolDictionary);

            // if symbols must be refined
            if (symbolDictionary.GetRefinementDictionary() != null && symbolDictionary.GetRefinementDictionary().GetNewSymbolCount() > 0)
            {
                // The refinement dictionary takes the whole first dictionary as input and replaces
                // it as the dictionary later pages chain from.
                SymbolDictionary refinementDictionary = symbolDictionary.GetRefinementDictionary();

                // create refinement symbol dictionary
                SymbolDictionarySegment refinementRegion = new SymbolDictionarySegment(_encodeContext);

                // refinement template and refinement/aggregate coding
                ushort dictionaryFlags
                    = (ushort)((((byte)_owner.GenericRegionTemplate) << 12) + 2);
                // The flags hold the coding template shifted left by 12, plus 2. For example,
                // template 1 gives 0x1002.
                refinementRegion.SetFlags(new SymbolDictionaryFlags(dictionaryFlags));
                refinementRegion.SetAdaptiveTemplate(_owner.GenericRegionAdaptivePixels);
                refinementRegion.SetRefinementTemplate(_owner.RefinementRegionAdaptivePixels);
                // The whole first dictionary is passed as input to the refinement.
                refinementRegion.SetInputSymbols(symbolDictionary.GetSymbols().ToArray());
                refinementRegion.SetNewSymbolCount(refinementDictionary.GetNewSymbolCount());
                refinementRegion.SetExportedSymbolCount(refinementDictionary.GetSymbols().Count);
                refinementRegion.SetDictionary(refinementDictionary);

                // create new segment header of refinement symbol dictionary
                SegmentHeader refinementHeader = new SegmentHeader();
                refinementHeader.SetSegmentNumber(_encodeContext.GetNextSegmentNumber());
                // The text region then refers to the refinement dictionary instead of the first
                // one.
                dictionarySegmentNumber = refinementHeader.GetSegmentNumber();
                refinementHeader.SetSegmentType(RecordTag.SymbolDictionary);
                refinementHeader.SetLargePageAssociation(!_owner.UpdateGlobalSegments && _pageNumber > 255);
                refinementHeader.SetRetainFlag(false);
                // The refinement segment always refers to exactly one segment, the dictionary
                // written just before it.
                refinementHeader.SetReferredSegmentCount(1u);
                refinementHeader.SetRetainBits(new byte[] { 1 });
                refinementHeader.SetReferredSegments(new List<int>());
                // At this point the stored dictionary number is still the first dictionary's
                // number, because it is updated only after this line.
                refinementHeader.GetReferredSegments().Add(_encodeContext.GetSymbolDictionarySegmentNumber());
                refinementHeader.SetPageAssociation(_owner.UpdateGlobalSegments ? 0 : _pageNumber);

                // encode segment
                refinementRegion.Encode();
                // The data length is known only after encoding, so the header is completed after
                // Encode.
                refinementHeader.SetDataLength(refinementRegion.GetDataLength());
                refinementRegion.SetHeader(refinementHeader);

                // add segment to file
                _encodeContext.GetSegments().Insert(_segmentInsertIndex++, refinementRegion);
                _encodeContext.SetNextSegmentNumber(_encodeContext.GetNextSegmentNumber() + 1);

                _encodeContext.SetSymbolDictionarySegmentNumber(refinementHeader.GetSegmentNumber());
                _encodeContext.SetSymbolDictionary(refinementDictionary);

                // free memory
                refinementRegion.SetInputSymbols(null);
                // References are cleared after encoding so the large symbol arrays can be
                // collected.
                refinementRegion.SetDictionary(null);
            }

            // create text region
            TextRegionSegment textRegion = new TextRegionSegment(_encodeContext, sourceImage.GetWidth(), sourceImage.GetHeight());
            // The text region covers the whole page starting at the origin.
            textRegion.SetX(0);
            textRegion.SetY(0);
            // The text region flag value is fixed.
            textRegion.SetFlags(new TextRegionFlags(28));
            // The instance count must match the encoder that produced the instances.
            textRegion.SetSymbolInstanceCount(instanceEncoder.GetInstanceCount());
            textRegion.SetInstanceEncoder(instanceEncoder);

            // create new segment header text region
            SegmentHeader textHeader = new SegmentHeader();
            // The header object is attached first and filled in afterwards, since only its
            // reference is stored.
            textRegion.SetHeader(textHeader);
            textHeader.SetSegmentNumber(_encodeContext.GetNextSegmentNumber());
            // The lossy setting chooses between immediate and immediate-lossless text region
            // types.
            textHeader.SetSegmentType(EncoderSettings.Lossy ? RecordTag.ImmediateTextRegion : RecordTag.ImmediateLosslessTextRegion);
            // A large page association is used only for page numbers above 255.
            textHeader.SetLargePageAssociation(_pageNumber > 255);
            textHeader.SetRetainFlag(true);
            textHeader.SetReferredSegmentCount(1u);
            textHeader.SetReferredSegments(new List<int>());
            // refer to the symbol dictionary
            textHeader.GetReferredSegments().Add(dictionarySegmentNumber);
            // A retain bit value of 2 leaves the low bit clear, so this segment is deleted when
            // its page is removed.
            textHeader.SetRetainBits(new byte[] { 2 });
            textHeader.SetPageAssociation(_pageNumber);

            // encode segment
            textRegion.Encode();
            // The data length comes from encoding, so it is set after Encode.
            textHeader.SetDataLength(textRegion.GetDataLength());

            // add segment into file
            _encodeContext.GetSegments().Insert(_segmentInsertIndex++, textRegion);
            _encodeContext.SetNextSegmentNumber(_encodeContext.GetNextSegmentNumber() + 1);

            // free memory
            textRegion.SetInstanceEncoder(null);
        }

        /// <summary>
        /// Encodes the page symbols.
        /// </summary>
        /// <param name="sourceImage">The bitmap of page.</param>
        /// <param name="symbolDictionary">The symbol dictionary of page.</param>
        /// <param name="instanceEncoder">The encoder of symbol instances.</param>
        private void EncodePageSymbols(BinaryBitmap sourceImage, out SymbolDictionary symbolDictionary, out SymbolInstanceEncoder instanceEncoder)
        {
            // create symbol dictionary, which is based on the previous symbol dictionary
            symbolDictionary = new SymbolDictionary(EncoderSettings.Lossy, EncoderSettings.Inaccuracy, _encodeContext.GetSymbolDictionary());
            // set buffer size of symbol dictionary
            symbolDictionary.SetMaxSize(EncoderSettings.SymbolDictionarySize);

            // A strip size of 0 is set before any instances are added.
            instanceEncoder = new SymbolInstanceEncoder();
            // Strip size 0 is fixed.
            instanceEncoder.SetStripSize(0);

            // searches for the symbols on the page
            TextRegionScanner scanner = new TextRegionScanner(sourceImage, 4, 70);
            // The scanner moves x and y forward itself; the loop ends only when y reaches the
            // bitmap height.
            int x = 0;
            int y = 0;
            while (y < sourceImage.GetHeight())
            {
                // Offsets returned by AddSymbol adjust the position when the symbol matched an
                // existing one.
                BinaryBitmap symbolBitmap;
                // if symbol is found
                if (scanner.FindNextSymbol(ref x, ref y, out symbolBitmap))
                {
                    // Instance positions are the scanner position plus the offsets from the
                    // dictionary.
                    int offsetX, offsetY;
                    // add symbol to dictionary
                    SymbolRef symbol = symbolDictionary.AddSymbol(symbolBitmap, out offsetX, out offsetY);
                    // add symbol instance
                    instanceEncoder.AddInstance(symbol, scanner.GetSymbolX() + offsetX, scanner.GetSymbolY() + offsetY);
                }
            }

            // replace the page bitmap with the pixels, which are not symbols
            sourceImage.Combine(scanner.GetResidualBitmap(), 0, 0, ModeByte.Replace);

            // The dictionary must be completed before instances are encoded, so the symbol
            // identifiers are final.
            symbolDictionary.Complete();

            // Instances are encoded against the residual bitmap that has just been combined in.
            instanceEncoder.Encode(sourceImage);

            // free memory
            System.GC.Collect();
        }

        /// <summary>
        /// Writes the generic region segment.
        /// </summary>
        /// <param name="sourceImage">The bitmap of page.</param>
        private void WriteGenericRegionSegment(BinaryBitmap sourceImage)
        {
            // create and configure generic region
            GenericRegionSegment genericRegion = new GenericRegionSegment(_encodeContext, sourceImage.GetWidth(), sourceImage.GetHeight());
            // The generic region covers the whole page starting at the origin.
            genericRegion.SetX(0);
            genericRegion.SetY(0);
            // MMR, coding template and typical prediction come from the settings and the owner.
            GenericRegionFlags regionFlags = new GenericRegionFlags(EncoderSettings.UseMmr, (byte)_owner.GenericRegionTemplate, EncoderSettings.UseTypicalPrediction);
            genericRegion.SetFlags(regionFlags);
            genericRegion.SetAdaptiveTemplate(_owner.GenericRegionAdaptivePixels);
            // The region is combined with the page using OR, matching the page default set in the
            // page information segment.
            genericRegion.SetCombinationOperator(ModeByte.Or);
            // After symbol extraction, this bitmap holds only the residual pixels.
            genericRegion.SetBitmap(sourceImage);

            // create new segment header generic region
            SegmentHeader regionHeader = new SegmentHeader();
            // A zero retain byte means the segment is deleted when its page is removed.
            regionHeader.SetSegmentNumber(_encodeContext.GetNextSegmentNumber());
            // The lossy setting chooses between immediate and immediate-lossless generic region
            // types.
            regionHeader.SetSegmentType(EncoderSettings.Lossy ? RecordTag.ImmediateGenericRegion : RecordTag.ImmediateLosslessGenericRegion);
            // A large page association is used only for page numbers above 255.
            regionHeader.SetLargePageAssociation(_pageNumber > 255);
            regionHeader.SetRetainFlag(true);
            // A generic region refers to no other segments.
            regionHeader.SetReferredSegmentCount(0u);
            regionHeader.SetRetainBits(new byte[1]);
            regionHeader.SetReferredSegments(new List<int>());
            regionHeader.SetPageAssociation(_pageNumber);

            // encode segment
            genericRegion.Encode();
            // The data length is set only after encoding.
            regionHeader.SetDataLength(genericRegion.GetDataLength());
            genericRegion.SetHeader(regionHeader);

            // add segment into file
            _encodeContext.GetSegments().Insert(_segmentInsertIndex++, genericRegion);
            _encodeContext.SetNextSegmentNumber(_encodeContext.GetNextSegmentNumber() + 1);

            // free memory
            genericRegion.SetBitmap(null);
        }

        /// <summary>
        /// Updates numbers of segments, references to segments and page associations.
        /// </summary>
        /// <param name="startIndex">The index of first segment to update.</param>
        /// <param name="firstChangedNumber">The first segment number, which must be shifted.</param>
        /// <param name="offset">The offset of segment numbers.</param>
        /// <param name="pageOffset">The offset of page associations.</param>
        private void UpdatePagesInformation(int startIndex, int firstChangedNumber, int offset, int pageOffset)
        {
            // old segment number => new segment number
            Dictionary<int, int> renumberedSegments = new Dictionary<int, int>();

            // if segments were removed
            if (offset < 0 && startIndex < _encodeContext.GetSegments().Count)
            {
                // Here startIndex is used both as a segment number and as a list index, and the
                // encoding state's next number field is used as the loop cursor.
                Jbig2Segment segment = _encodeContext.GetSegments()[startIndex];
                // The next-number field serves as the list position of the current segment during
                // this loop.
                _encodeContext.SetNextSegmentNumber(startIndex);
                // make the segment numbers continuous
                while (segment.GetHeader().GetSegmentNumber() < firstChangedNumber)
                {
                    int oldNumber = segment.GetHeader().GetSegmentNumber();
                    // The number of the segment before the current one, or -1 at the start of the
                    // list, gives the expected next number.
                    int previousNumber = _encodeContext.GetNextSegmentNumber() > 0
                        ? _encodeContext.GetSegments()[_encodeContext.GetNextSegmentNumber() - 1].GetHeader().GetSegmentNumber()
                        : -1;
                    // Only segments that break the continuous run are renumbered, and each change
                    // is recorded for fixing references.
                    if (oldNumber != previousNumber + 1)
                    {
                        // For example, with the previous segment numbered 4, a segment numbered 7
                        // becomes 5.
                        segment.GetHeader().SetSegmentNumber(previousNumber + 1);
                        renumberedSegments.Add(oldNumber, previousNumber + 1);
                    }

                    // The loop stops at the last segment in the list.
                    if (_encodeContext.GetNextSegmentNumber() + 1 >= _encodeContext.GetSegments().Count)
                        break;

                    // The cursor moves to the next segment in the list.
                    int nextIndex = _encodeContext.GetNextSegmentNumber() + 1;
                    _encodeContext.SetNextSegmentNumber(nextIndex);
                    // The loop continues until a segment at or above firstChangedNumber is
                    // reached.
                    segment = _encodeContext.GetSegments()[nextIndex];
                }
            }

            // Segments at and after startIndex are shifted by offset, and pages are shifted by
            // pageOffset; page association 0 is never changed.
            for (int i = startIndex; i < _encodeContext.GetSegments().Count; i++)
            {
                // A segment number is shifted only when it is at or above the first changed
                // number.
                SegmentHeader header = _encodeContext.GetSegments()[i].GetHeader();

                // shift segment number
                if (header.GetSegmentNumber() >= firstChangedNumber)
                    header.SetSegmentNumber(header.GetSegmentNumber() + offset);

                // shift page association
                if (header.GetPageAssociation() > 0)
                    header.SetPageAssociation(header.GetPageAssociation() + pageOffset);

                // update references to other segments
                if (header.GetReferredSegmentCount() > 0u)
                {
                    // References are updated the same way as the numbers, so links between
                    // segments stay correct.
                    List<int> referredSegments = header.GetReferredSegments();
                    // A reference between startIndex and firstChangedNumber must be in the
                    // renumbering map; otherwise the lookup throws.
                    for (int j = 0; j < referredSegments.Count; j++)
                    {
                        // Shifted targets get the same offset as their segments.
                        if (referredSegments[j] >= firstChangedNumber)
                            referredSegments[j] = referredSegments[j] + offset;
                        else if (referredSegments[j] >= startIndex)
                            referredSegments[j] = renumberedSegments[referredSegments[j]];
                    }
                }
            }
        }

        /// <summary>
        /// Writes page information segment.
        /// </summary>
        /// <param name="sourceImage">The bitmap of page.</param>
        private void WritePageInformationSegment(BinaryBitmap sourceImage)
        {
            // create new page
            _pageNumber++;

            // create page information segment
            PageInformationSegment pageSegment = new PageInformationSegment(_encodeContext, sourceImage.GetWidth(), sourceImage.GetHeight());
            // The page resolution is taken from the source bitmap.
            pageSegment.SetResolution(sourceImage.GetResolution());

            // The existing flags are read before the defaults are set and are written back with
            // the lossless bit added.
            PageFlags pageInformationFlags = pageSegment.GetFlags();
            // The default pixel value is white and the combination operator is OR, so regions draw
            // black onto a white page.
            pageSegment.SetDefaultPixelValue(false);
            pageSegment.SetDefaultCombinationOperator(ModeByte.Or);

            // page is eventually lossless
            pageInformationFlags |= PageFlags.EventuallyLossless;

            // set new page flags
            pageSegment.SetFlags(pageInformationFlags);

            // create new segment header page information segment
            SegmentHeader segmentHeader = new SegmentHeader();
            // The page information segment takes the first number of the page, which Insert and
            // RemovePages later read as the page's first segment.
            segmentHeader.SetSegmentNumber(_encodeContext.GetNextSegmentNumber());
            segmentHeader.SetSegmentType(RecordTag.PageInformation);
            // A large page association is used only for page numbers above 255.
            segmentHeader.SetLargePageAssociation(_pageNumber > 255);
            segmentHeader.SetRetainFlag(true);
            segmentHeader.SetReferredSegmentCount(0u);
            // A zero retain byte means the segment is deleted when its page is removed.
            segmentHeader.SetRetainBits(new byte[1]);
            segmentHeader.SetReferredSegments(new List<int>());
            // The page association is one-based, matching the page + 1 test in RemovePages.
            segmentHeader.SetPageAssociation(_pageNumber);

            // encode segment
            pageSegment.Encode();
            // The data length is set only after encoding.
            segmentHeader.SetDataLength(pageSegment.GetDataLength());
            pageSegment.SetHeader(segmentHeader);

            // add page information segment to file
            _encodeContext.GetSegments().Insert(_segmentInsertIndex++, pageSegment);
            // Later segments of this page take the numbers that follow.
            _encodeContext.SetNextSegmentNumber(_encodeContext.GetNextSegmentNumber() + 1);

            // The page object wraps this page information segment.
            Jbig2Page newPage = new Jbig2Page(pageSegment, _encodeContext);

            // add page to collection of pages
            _pages.Insert(_pageNumber - 1, newPage);
        }

        /// <summary>
        /// Generates the end of page segment.
        /// </summary>
        private void WriteEndOfPage()
        {
            // create new segment EndOfPage
            EndOfPageSegment endOfPage = new EndOfPageSegment(_encodeContext);

            // create segment header EndOfPage
            SegmentHeader endOfPageHeader = new SegmentHeader();
            // End of page takes the last number in the page.
            endOfPageHeader.SetSegmentNumber(_encodeContext.GetNextSegmentNumber());
            // End of page has no data, so its data length is 0.
            endOfPageHeader.SetSegmentType(RecordTag.EndOfPage);
            // A large page association is used only for page numbers above 255.
            endOfPageHeader.SetLargePageAssociation(_pageNumber > 255);
            endOfPageHeader.SetRetainFlag(true);
            endOfPageHeader.SetReferredSegmentCount(0u);
            // A zero retain byte means the segment is deleted when its page is removed.
            endOfPageHeader.SetRetainBits(new byte[1]);
            endOfPageHeader.SetReferredSegments(new List<int>());
            // The page association ties this segment to the page being written.
            endOfPageHeader.SetPageAssociation(_pageNumber);
            // No data follows this segment.
            endOfPageHeader.SetDataLength(0);
            // The header is set only after every field is filled.
            endOfPage.SetHeader(endOfPageHeader);

            // add segment to file
            _encodeContext.GetSegments().Insert(_segmentInsertIndex++, endOfPage);
            // The next page continues numbering after this segment.
            _encodeContext.SetNextSegmentNumber(_encodeContext.GetNextSegmentNumber() + 1);
        }
        #endregion

        #endregion

    }
}
