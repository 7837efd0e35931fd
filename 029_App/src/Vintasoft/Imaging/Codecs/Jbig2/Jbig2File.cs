/*
 * Reads, builds and writes a JBIG2 file as a flat list of segments kept in one shared encoding
 * state, which the page collection and every parsed segment also point at. Opening an existing
 * source parses the header and segments and creates a page for each page-information segment; a
 * new source is instead started by encoding an empty image collection. Saving writes the header
 * and then the segments, either each header followed by its data or all headers before all data.
 * SaveChanges can move the file onto a new stream afterwards. AddImage and the Write*Segments
 * helpers stream single pages out, and the On* and Report methods raise the saving events.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Vintasoft.Imaging;
using Vintasoft.Imaging.Codecs.Encoders;
using Vintasoft.Imaging.Codecs.ImageFiles;
using Vintasoft.Imaging.Codecs.ImageFiles.Jbig2;
using Vintasoft.Imaging.Utils;

using App.Resources;

namespace Vintasoft.Imaging.Codecs.Jbig2
{
    /// <summary>
    /// Represents a JBIG2 file.
    /// </summary>
    public sealed partial class Jbig2File : ImageFile<Jbig2Page, Jbig2PageCollection>
    {

        #region Fields

        /// <summary>
        /// Indicates that the source stream must be closed when the file is disposed.
        /// </summary>
        private bool _ownsStream;

        /// <summary>
        /// Pages of this file, built with this file and the shared state and filled by Parse,
        /// ReloadPages, AddImage or EncodeImages; Dispose clears the collection and sets this field
        /// to null.
        /// </summary>
        private Jbig2PageCollection _pages;

        /// <summary>
        /// Big-endian reader and writer over the current stream; it is replaced when SaveChanges
        /// writes to a different stream.
        /// </summary>
        private ImageFileSource _source;

        /// <summary>
        /// Header read from the source by Parse or created new by EncodeImages; its page count is
        /// set to Pages.Count before every full write.
        /// </summary>
        private Jbig2FileHeader _fileHeader;

        private ResultCode _genericRegionTemplate;

        private StateCode _refinementRegionTemplate;

        private int _encoderParameter;

        /// <summary>
        /// Encoding state shared with the page collection and, through SetEncodingState, with every
        /// parsed segment; it holds the segment lists, the segment numbering and the symbol
        /// dictionary.
        /// </summary>
        private Jbig2EncodingState _document = new Jbig2EncodingState();

        private Jbig2EncoderSettings _encoderSettings = new Jbig2EncoderSettings();

        /// <summary>
        /// Key and value comments passed to the encoding state by EncodeImages, but only when the
        /// dictionary is non-null and non-empty.
        /// </summary>
        private Dictionary<string, string> _comments = new Dictionary<string, string>();

        /// <summary>
        /// Adaptive pixel offsets for generic regions; these defaults equal what the
        /// GenericRegionTemplate setter assigns for ThreeLine16Pixels, and that setter replaces the
        /// array each time it runs.
        /// </summary>
        private sbyte[] _genericRegionAdaptivePixels = new sbyte[] { 3, -1, -3, -1, 2, -2, -2, -2 };

        /// <summary>
        /// Adaptive pixel offsets for refinement regions; the defaults equal the ThreeLine13Pixels
        /// case of the RefinementRegionTemplate setter.
        /// </summary>
        private sbyte[] _refinementRegionAdaptivePixels = new sbyte[] { -1, -1, -1, -1 };

        #endregion



        #region Constructors

        public Jbig2File(string fileName)
            : this(fileName, FileMode.Open, FileAccess.ReadWrite)
        {
        }

        public Jbig2File(string fileName, bool readOnlyAccess)
            : this(fileName, FileMode.Open, readOnlyAccess ? FileAccess.Read : FileAccess.ReadWrite)
        {
        }

        public Jbig2File(string fileName, FileMode mode)
            : this(fileName, mode, FileAccess.ReadWrite)
        {
        }

        /// <summary>
        /// Opens or creates the file and owns its stream, so Dispose closes it. An existing file is
        /// parsed; a new one gets a header and an empty page set by encoding an empty collection,
        /// after the current-segment list is pointed at the main list. If either step throws, the
        /// source is disposed before the exception is rethrown.
        /// </summary>
        public Jbig2File(string fileName, FileMode mode, FileAccess access)
            : base(fileName, mode, access)
        {
            _ownsStream = true;
            _source = new BigEndianImageSource(fileName, mode, access);
            try
            {
                _pages = new Jbig2PageCollection(this, _document);
                if (_source.IsNewFile)
                {
                    _document.SetCurrentSegments(_document.GetSegments());
                    EncodeImages(new ImageCollection(), true);
                }
                else
                {
                    Parse();
                }
            }
            catch
            {
                _source.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Works in memory; ownership is set after the stream constructor has run, so the
        /// MemoryStream is closed on dispose.
        /// </summary>
        public Jbig2File()
            : this(new MemoryStream())
        {
            _ownsStream = true;
        }

        /// <summary>
        /// Uses the caller's stream without taking ownership, so Dispose leaves it open; unlike the
        /// file-name constructor, a parse failure here does not dispose the source.
        /// </summary>
        public Jbig2File(Stream stream)
            : base(stream)
        {
            _source = new BigEndianImageSource(stream);
            _pages = new Jbig2PageCollection(this, _document);
            if (_source.IsNewFile)
            {
                _document.SetCurrentSegments(_document.GetSegments());
                EncodeImages(new ImageCollection(), true);
            }
            else
            {
                Parse();
            }
        }

        #endregion



        #region Properties

        public override Jbig2PageCollection Pages
        {
            get
            {
                return _pages;
            }
        }

        /// <summary>
        /// Marked obsolete as an error, so any compiled use fails; it forwards to
        /// Pages.EncoderSettings and rejects null.
        /// </summary>
        [Obsolete("This property is no longer supported.  Use the Pages.EncoderSetings property instead.", true)]
        public Jbig2EncoderSettings EncoderSettings
        {
            get
            {
                if (_pages != null)
                    return _pages.EncoderSettings;
                return null;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException(StringTable.ValueParamName());
                if (_pages != null)
                    _pages.EncoderSettings = value;
            }
        }

        internal Dictionary<string, string> Comments
        {
            get
            {
                return _comments;
            }
            set
            {
                _comments = value;
            }
        }

        protected override ImageFileSource Source
        {
            get
            {
                return _source;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the file uses the random-access organization.
        /// </summary>
        internal bool IsRandomAccess
        {
            // Reads the header flags, so Parse or EncodeImages must have set the header first.
            get
            {
                return !FileHeader.IsSequential();
            }
        }

        internal Jbig2FileHeader FileHeader
        {
            get
            {
                return _fileHeader;
            }
        }

        internal List<Jbig2Segment> Segments
        {
            get
            {
                return _document.GetSegments();
            }
        }

        internal List<Jbig2Segment> CurrentSegments
        {
            get
            {
                return _document.GetCurrentSegments();
            }
        }

        /// <summary>
        /// Kept in the shared state; when true, AddImage also rewrites the global segments, those
        /// with page association 0, at the start of the source stream.
        /// </summary>
        internal bool UpdateGlobalSegments
        {
            get
            {
                return _document.GetUpdateGlobalSegments();
            }
            set
            {
                _document.SetUpdateGlobalSegments(value);
            }
        }

        internal ResultCode GenericRegionTemplate
        {
            get
            {
                return _genericRegionTemplate;
            }
            // Each template brings its own default adaptive pixel array, which replaces any array
            // set through GenericRegionAdaptivePixels, so set the template first and custom pixels
            // after. An unlisted value throws before anything is assigned, leaving both the
            // template and the pixels as they were.
            set
            {
                switch (value)
                {
                    case ResultCode.ThreeLine16Pixels:
                        _genericRegionAdaptivePixels = new sbyte[] { 3, -1, -3, -1, 2, -2, -2, -2 };
                        break;

                    case ResultCode.ThreeLine13Pixels:
                        _genericRegionAdaptivePixels = new sbyte[] { 3, -1 };
                        break;

                    case ResultCode.ThreeLine10Pixels:
                        _genericRegionAdaptivePixels = new sbyte[] { 2, -1 };
                        break;

                    case ResultCode.TwoLine10Pixels:
                        _genericRegionAdaptivePixels = new sbyte[] { 2, -1 };
                        break;

                    default:
                        throw new ArgumentOutOfRangeException(StringTable.ValueParamName());
                }
                _genericRegionTemplate = value;
            }
        }

        /// <summary>
        /// Stored as given, with no length check against the current template.
        /// </summary>
        internal sbyte[] GenericRegionAdaptivePixels
        {
            get
            {
                return _genericRegionAdaptivePixels;
            }
            set
            {
                _genericRegionAdaptivePixels = value;
            }
        }

        internal StateCode RefinementRegionTemplate
        {
            get
            {
                return _refinementRegionTemplate;
            }
            // As with the generic template, the pixel array is replaced: ThreeLine10Pixels gets an
            // empty array, and any other value throws with nothing changed.
            set
            {
                switch (value)
                {
                    case StateCode.ThreeLine13Pixels:
                        _refinementRegionAdaptivePixels = new sbyte[] { -1, -1, -1, -1 };
                        break;

                    case StateCode.ThreeLine10Pixels:
                        _refinementRegionAdaptivePixels = new sbyte[0];
                        break;

                    default:
                        throw new ArgumentOutOfRangeException(StringTable.ValueParamName());
                }
                _refinementRegionTemplate = value;
            }
        }

        internal sbyte[] RefinementRegionAdaptivePixels
        {
            get
            {
                return _refinementRegionAdaptivePixels;
            }
            set
            {
                _refinementRegionAdaptivePixels = value;
            }
        }

        internal int EncoderParameter
        {
            get
            {
                return _encoderParameter;
            }
            set
            {
                _encoderParameter = value;
            }
        }

        #endregion



        #region Events

        /// <summary>
        /// Saving events raised through the internal On* and Report methods; all of them pass this
        /// file as sender except ImageSavingProgress, whose sender is the image.
        /// </summary>
        internal event EventHandler<ImageSavingEventArgs> ImageSaving;

        internal event EventHandler<ProgressEventArgs> ImageSavingProgress;

        internal event EventHandler<ImageSavedEventArgs> ImageSaved;

        internal event EventHandler<ImageCollectionSavingEventArgs> ImageCollectionSaving;

        internal event EventHandler<ImageCollectionSavingProgressEventArgs> ImageCollectionSavingProgress;

        internal event EventHandler<ImageCollectionSavedEventArgs> ImageCollectionSaved;

        #endregion



        #region Methods

        #region Public

        /// <summary>
        /// Rewrites the file in place by way of a temporary file. The current content is saved
        /// there, the source is truncated to zero length, and the temporary file is parsed
        /// read-only and written back into the source. The reparsed copy reads its segment data
        /// from the temporary file, not from the source being truncated. The temporary file is
        /// deleted even when a step throws, and a read-only source is rejected before anything
        /// starts.
        /// </summary>
        public override void SaveChanges(IProgressController progressController)
        {
            if (_source.IsReadOnly)
                throw new NotSupportedException(StringTable.SourceIsReadOnlyMessage());

            string tempFileName = Path.GetTempFileName();
            try
            {
                Save(tempFileName);
                Source.Position = 0L;
                Source.Stream.SetLength(0L);
                using (Jbig2File tempFile = new Jbig2File(tempFileName, FileMode.Open, FileAccess.Read))
                {
                    tempFile.SaveToSource(Source);
                }
            }
            finally
            {
                File.Delete(tempFileName);
            }
        }

        /// <summary>
        /// Passes a newly created FileStream to the stream overload, which clears ownership;
        /// setting _ownsStream afterwards makes this file close that FileStream on dispose.
        /// </summary>
        public override void SaveChanges(string filename, IProgressController progressController)
        {
            SaveChanges(new FileStream(filename, FileMode.Create, FileAccess.ReadWrite));
            _ownsStream = true;
        }

        /// <summary>
        /// Writing to the source's own stream falls back to the in-place save. Otherwise the file
        /// is written to the new stream, the old source is closed and replaced by one over that
        /// stream, and each page is told its offset in it. The caller keeps ownership of the
        /// stream, so _ownsStream is cleared at the end.
        /// </summary>
        public override void SaveChanges(Stream stream, IProgressController progressController)
        {
            if (stream == null)
                throw new ArgumentNullException(StringTable.StreamParamName());

            if (Source != null && stream == Source.Stream)
            {
                SaveChanges();
                return;
            }

            _document.UpdateDataLengths();
            using (BigEndianImageSource newSource = new BigEndianImageSource(stream))
            {
                // SwitchToThisSource is set only on this path, where the file moves to the new
                // stream; the Save overloads leave it unset.
                newSource.SwitchToThisSource = true;
                SaveToSource(newSource);
            }

            // A null source gets a new wrapper over the target stream; a source over any other
            // stream is closed, disposed and replaced by one over the target.
            if (_source == null)
                _source = new BigEndianImageSource(stream);
            if (_source != null && _source.Stream != stream)
            {
                _source.Close();
                _source.Dispose();
                _source = new BigEndianImageSource(stream);
            }

            // Each page receives an event carrying the new source and its offset.
            for (int i = 0; i < Pages.Count; i++)
            {
                ImageFileBlockSourceInfoChangedEventArgs args =
                    new ImageFileBlockSourceInfoChangedEventArgs(_source, Pages[i].Offset);
                Pages[i].OnSaved(args);
            }

            _ownsStream = false;
        }

        /// <summary>
        /// Writes a copy to a new file; the current source, the stream ownership and the pages stay
        /// unchanged.
        /// </summary>
        public override void Save(string filename, IProgressController progressController)
        {
            using (BigEndianImageSource newSource = new BigEndianImageSource(filename, FileMode.Create, FileAccess.Write))
            {
                SaveToSource(newSource);
            }
        }

        public override void Save(Stream stream, IProgressController progressController)
        {
            if (stream == null)
                throw new ArgumentNullException(StringTable.StreamParamName());

            // Saving onto the source's own stream is handled as an in-place save; any other stream
            // gets a copy, and the file stays on its current source.
            if (stream == Source.Stream)
            {
                SaveChanges();
                return;
            }

            using (BigEndianImageSource newSource = new BigEndianImageSource(stream))
            {
                SaveToSource(newSource);
            }
        }

        public override void Pack(string filename, IProgressController progressController)
        {
            // Packs the shared state and then saves through SaveChanges, so after packing the file
            // works on the target rather than on its old source.
            _document.Pack();
            SaveChanges(filename);
        }

        public override void Pack(Stream stream, IProgressController progressController)
        {
            _document.Pack();
            SaveChanges(stream);
        }

        #endregion


        #region Protected

        /// <summary>
        /// Starts from an empty segment list that also serves as the current list, then reads the
        /// header at the stream's current position. All segments are then read in the order that
        /// the header's organization flag selects. Every segment is attached to the shared state,
        /// and each page-information segment becomes a page over the source.
        /// </summary>
        protected override void Parse()
        {
            _document.SetSegments(new List<Jbig2Segment>());
            _document.SetCurrentSegments(_document.GetSegments());
            _fileHeader = new Jbig2FileHeader(Source, (int)Source.Stream.Position);

            List<Jbig2Segment> segments = _document.GetSegments();
            segments.AddRange(Jbig2SegmentReader.ReadSegments(Source, _fileHeader.IsSequential() ? FlagCode.Sequential : FlagCode.RandomAccess));
            for (int i = 0; i < segments.Count; i++)
            {
                Jbig2Segment segment = segments[i];
                segment.SetEncodingState(_document);
                PageInformationSegment pageInformation = segment as PageInformationSegment;
                if (pageInformation != null)
                {
                    Jbig2Page page = new Jbig2Page(Source, pageInformation, _document);
                    Pages.AddPage(page);
                }
            }

            // A header page count larger than the number of pages found marks the file corrupt: 3
            // declared and 2 found throws, while 3 declared and 4 found does not. Embedded streams
            // and unknown page counts skip this check.
            if (!_fileHeader.GetIsEmbeddedStream() && !_fileHeader.HasUnknownPageCount() && _fileHeader.GetPageCount() > Pages.Count)
                throw new Jbig2DecoderException(Jbig2DecoderExceptionState.FileIsCorrupted);
        }

        /// <summary>
        /// Closes the stream only when this file owns it, then clears and drops the page collection
        /// and both segment lists before the base class disposes.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_ownsStream && Source.Stream != null)
            {
                Source.Stream.Close();
                Source.Stream.Dispose();
            }

            if (Pages != null)
            {
                _pages.ClearPages();
                _pages = null;
            }

            if (_document.GetSegments() != null)
            {
                _document.GetSegments().Clear();
                _document.SetSegments(null);
            }

            // The current list can be the same object as the segment list, since Parse and new
            // files set it that way; it is then already empty here but still non-null, so it is
            // cleared again and set to null.
            if (_document.GetCurrentSegments() != null)
            {
                _document.GetCurrentSegments().Clear();
                _document.SetCurrentSegments(null);
            }

            base.Dispose(disposing);
        }

        #endregion


        #region Internal

        /// <summary>
        /// Reloads the pages of this file from the specified stream.
        /// </summary>
        internal void ReloadPages(Stream stream)
        {
            // Rebuilds the pages from a combined list: a copy of the existing segments followed by
            // the segments read sequentially from the stream. The combined list becomes the
            // current list, while the main list is not changed. Pages are created from every
            // page-information segment in the combined list, old ones included, each reading
            // through the new source.
            Pages.ClearPages();
            ImageFileSource newSource = new BigEndianImageSource(stream);
            _document.SetReloadedSegments(new List<Jbig2Segment>(_document.GetSegments()));
            _document.SetCurrentSegments(_document.GetReloadedSegments());
            _document.GetReloadedSegments().AddRange(Jbig2SegmentReader.ReadSegments(newSource, FlagCode.Sequential));

            List<Jbig2Segment> segments = _document.GetReloadedSegments();
            for (int i = 0; i < segments.Count; i++)
            {
                Jbig2Segment segment = segments[i];
                segment.SetEncodingState(_document);
                PageInformationSegment pageInformation = segment as PageInformationSegment;
                if (pageInformation != null)
                {
                    Jbig2Page page = new Jbig2Page(newSource, pageInformation, _document);
                    Pages.AddPage(page);
                }
            }
        }

        /// <summary>
        /// Adds an image as a new page and writes its segments to the stream.
        /// </summary>
        internal void AddImage(VintasoftImage image, Stream stream)
        {
            if (stream == null)
                throw new ArgumentNullException(StringTable.AddImageStreamParamName());

            // Builds one page in Add mode and numbers it after the existing pages; with 2 pages,
            // for example, the new page number is 2.
            _document.SetEncodingMode(PhaseCode.Add);
            _document.CreateNewPage();
            Pages.SetPageNumber(Pages.Count);
            Pages.Add(image);
            _fileHeader.SetPageCount(Pages.Count);
            // Writes the segments with page association 1 to the stream; WritePageSegments maps
            // page index 0 to association 1.
            WritePageSegments(0, stream);

            if (UpdateGlobalSegments)
            {
                Source.Stream.Position = 0L;
                WriteGlobalSegments(Source.Stream);
            }

            // After writing, the association-1 segments are removed from the list, and i-- keeps
            // the index on the element that moved into the removed slot. The first page is then
            // removed from the collection.
            for (int i = 0; i < _document.GetSegments().Count; i++)
            {
                Jbig2Segment segment = _document.GetSegments()[i];
                if (segment.GetHeader().GetPageAssociation() == 1)
                {
                    _document.GetSegments().RemoveAt(i);
                    i--;
                }
            }

            Pages.RemovePageAt(0);
        }

        /// <summary>
        /// Encodes the specified images as the pages of this file.
        /// </summary>
        internal void EncodeImages(ImageCollection images, bool isNewFile)
        {
            // Resets the shared state for a full encode: a new page, page and segment numbering
            // from zero, and no symbol dictionary (number -1, dictionary null).
            if (images == null)
                throw new ArgumentNullException(StringTable.ImagesParamName());

            _document.SetEncodingMode(PhaseCode.EncodeAll);
            _document.CreateNewPage();
            Pages.SetPageNumber(0);
            _document.SetNextSegmentNumber(0);
            _document.SetSymbolDictionarySegmentNumber(-1);
            _document.SetSymbolDictionary(null);

            // A new header replaces any parsed one. The sequential flag is set only when
            // random-access organization is off, and the page count is set to the image count,
            // then again to Pages.Count after the images are added.
            _fileHeader = new Jbig2FileHeader();
            if (!Pages.EncoderSettings.RandomAccessFileOrganization)
                _fileHeader.SetFlags(Jbig2FileHeader.FileFlags.Sequential);
            _fileHeader.SetPageCount(images.Count);

            if (Comments != null && Comments.Count > 0)
                _document.SetComments(Comments);

            Pages.Add(images);
            _fileHeader.SetPageCount(Pages.Count);
        }

        internal void OnImageSaving(ImageSavingEventArgs args)
        {
            if (ImageSaving != null)
                ImageSaving(this, args);
        }

        /// <summary>
        /// Reports the saving progress of an image and returns whether saving may go on.
        /// </summary>
        internal bool ReportImageSavingProgress(VintasoftImage image, int current, int total)
        {
            // The percentage is computed in double and truncated, so 3 of 8 gives 37.5 and reports
            // 37. The event can be cancelled, and the method returns false when a handler has set
            // Cancel.
            int progress = (int)(current * 100d / total);
            ProgressEventArgs args = new ProgressEventArgs(progress, true);
            OnImageSavingProgress(image, args);
            return !args.Cancel;
        }

        /// <summary>
        /// Reports the saving progress of an image without a possibility to cancel.
        /// </summary>
        internal void NotifyImageSavingProgress(VintasoftImage image, int current, int total)
        {
            // Computes the same percentage as ReportImageSavingProgress, but raises the event as
            // not cancellable and returns nothing.
            int progress = (int)(current * 100d / total);
            OnImageSavingProgress(image, new ProgressEventArgs(progress, false));
        }

        internal void OnImageSaved(ImageSavedEventArgs args)
        {
            if (ImageSaved != null)
                ImageSaved(this, args);
        }

        internal void OnImageCollectionSaving(ImageCollectionSavingEventArgs args)
        {
            if (ImageCollectionSaving != null)
                ImageCollectionSaving(this, args);
        }

        internal void OnImageCollectionSavingProgress(ImageCollectionSavingProgressEventArgs args)
        {
            if (ImageCollectionSavingProgress != null)
                ImageCollectionSavingProgress(this, args);
        }

        internal void OnImageCollectionSaved(ImageCollectionSavedEventArgs args)
        {
            if (ImageCollectionSaved != null)
                ImageCollectionSaved(this, args);
        }

        #endregion


        #region Private

        /// <summary>
        /// Saves the file to the specified source and raises the saving events.
        /// </summary>
        private void SaveToSource(ImageFileSource source)
        {
            // Surrounds the write with the Saving and Saved events and with progress 0 and 100;
            // data lengths are refreshed before WriteFile writes any header.
            OnSaving(EventArgs.Empty);
            OnSavingProgress(new ImageFileProgressEventArgs(ImageFileAction.Saving, 0, false));
            _document.UpdateDataLengths();
            WriteFile(source);
            OnSavingProgress(new ImageFileProgressEventArgs(ImageFileAction.Saving, 100, false));
            OnSaved(EventArgs.Empty);
        }

        /// <summary>
        /// Writes the segments that are associated with the specified page to the stream.
        /// </summary>
        private void WriteSegments(Stream stream, int pageAssociation)
        {
            // Writes only the segments whose page association equals pageAssociation. Non-zero
            // associations are rewritten to 1 before saving, so any page's segments go out as page
            // 1, and that change stays on the segment in the shared list. A virtual symbol
            // dictionary is encoded before its header and data are saved.
            if (stream == null)
                throw new ArgumentNullException(StringTable.WriteStreamParamName());

            using (BigEndianImageSource target = new BigEndianImageSource(stream))
            {
                for (int i = 0; i < _document.GetSegments().Count; i++)
                {
                    Jbig2Segment segment = _document.GetSegments()[i];
                    if (segment.GetHeader().GetPageAssociation() == pageAssociation)
                    {
                        if (segment.GetHeader().GetPageAssociation() != 0)
                            segment.GetHeader().SetPageAssociation(1);
                        if (segment.IsVirtual && segment is SymbolDictionarySegment)
                            ((SymbolDictionarySegment)segment).Encode();
                        segment.GetHeader().Save(target);
                        segment.Save(target);
                    }
                }
            }
        }

        /// <summary>
        /// Writes the file header and all segments to the specified source.
        /// </summary>
        private void WriteFile(ImageFileSource source)
        {
            // Progress counts segment data writes. The percentage uses the count from before the
            // increment and is reported only when it rises: with 4 segments it reports 25, 50 and
            // 75, leaving 0 and 100 to SaveToSource. With no segments the loops never run, so the
            // division is never reached.
            int processedCount = 0;
            int totalCount = _document.GetSegments().Count;
            int lastProgress = 0;

            _fileHeader.SetPageCount(Pages.Count);
            _fileHeader.Save(source);

            // One scratch buffer serves every virtual symbol dictionary encode and is zeroed after
            // each one, so each encode starts from a cleared buffer.
            int bufferSize = 4194304;
            byte[] buffer = new byte[bufferSize];

            // The layout follows the encoder settings, not the header flags that IsRandomAccess
            // reads.
            if (!Pages.EncoderSettings.RandomAccessFileOrganization)
            {
                // sequential organization: each header is followed by its data
                for (int i = 0; i < _document.GetSegments().Count; i++)
                {
                    Jbig2Segment segment = _document.GetSegments()[i];
                    if (segment.IsVirtual && segment is SymbolDictionarySegment)
                    {
                        ((SymbolDictionarySegment)segment).Encode(buffer);
                        Array.Clear(buffer, 0, bufferSize);
                    }
                    segment.GetHeader().Save(source);
                    segment.Save(source);

                    int progress = processedCount * 100 / totalCount;
                    if (progress > lastProgress)
                    {
                        OnSavingProgress(new ProgressEventArgs(progress));
                        lastProgress = progress;
                    }
                    processedCount++;
                }
                return;
            }

            // random-access organization: all headers first, then all data
            for (int i = 0; i < _document.GetSegments().Count; i++)
            {
                Jbig2Segment segment = _document.GetSegments()[i];
                if (segment.IsVirtual && segment is SymbolDictionarySegment)
                {
                    ((SymbolDictionarySegment)segment).Encode(buffer);
                    Array.Clear(buffer, 0, bufferSize);
                }
                segment.GetHeader().Save(source);
            }

            // Data goes out in the same segment order as the headers written above, which keeps
            // each header matched to its data in the random-access layout.
            for (int i = 0; i < _document.GetSegments().Count; i++)
            {
                Jbig2Segment segment = _document.GetSegments()[i];
                segment.Save(source);

                int progress = processedCount * 100 / totalCount;
                if (progress > lastProgress)
                {
                    OnSavingProgress(new ProgressEventArgs(progress));
                    lastProgress = progress;
                }
                processedCount++;
            }
        }

        /// <summary>
        /// Maps a zero-based page index to the one-based page association, so index 0 writes
        /// association 1.
        /// </summary>
        private void WritePageSegments(int pageIndex, Stream stream)
        {
            WriteSegments(stream, pageIndex + 1);
        }

        /// <summary>
        /// Association 0 marks the segments that belong to no page.
        /// </summary>
        private void WriteGlobalSegments(Stream stream)
        {
            WriteSegments(stream, 0);
        }

        /// <summary>
        /// Raises ImageSavingProgress with the image as sender rather than this file.
        /// </summary>
        private void OnImageSavingProgress(VintasoftImage image, ProgressEventArgs args)
        {
            if (ImageSavingProgress != null)
                ImageSavingProgress(image, args);
        }

        #endregion

        #endregion

    }
}
