using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

using ColorConversion;
using Vintasoft.Imaging.Codecs.Decoders;
using Vintasoft.Imaging.Codecs.Encoders;
using Vintasoft.Imaging.ImageRendering;
using Vintasoft.Imaging.Utils;

namespace Vintasoft.Imaging.Codecs.ImageFiles.Jpeg
{
    /// <summary>
    /// A JPEG file: its marker segments (application data, comments, frame header) and its coded image data.
    /// The segments are read and written by the segment classes; the pixels of the coded image data are
    /// decoded by the codec's own decoder (JpegFile.Decoding.cs) where it handles the frame, otherwise
    /// through the JPEG codec of GDI+ (System.Drawing); images are encoded by the codec's own encoder
    /// (JpegFile.Encoding.cs).
    /// </summary>
    public partial class JpegFile : IDisposable
    {

        #region Fields

        static readonly byte[] JfxxIdentifier = new byte[] { 0x4A, 0x46, 0x58, 0x58, 0x00 };
        static readonly byte[] IccIdentifier = new byte[] { 0x49, 0x43, 0x43, 0x5F, 0x50, 0x52, 0x4F, 0x46, 0x49, 0x4C, 0x45, 0x00 };
        static readonly byte[] AdobeIdentifier = new byte[] { 0x41, 0x64, 0x6F, 0x62, 0x65 };
        static readonly byte[] BinaryAnnotationsIdentifier = new byte[] { 0x56, 0x53, 0x42, 0x41, 0x00 };

        Stream _stream;
        bool _ownsStream;
        BigEndianImageSource _source;
        List<JpegSegment> _segments = new List<JpegSegment>();
        SegmentBase _frame;
        AdobeApp14Block _adobe;
        ExifData _exif;
        long _imageDataOffset;
        int _ecsCount;
        int _restartInterval;
        bool _hasIccColorProfile;
        JpegPage _page;

        #endregion


        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="JpegFile"/> class from a stream with JPEG file.
        /// </summary>
        public JpegFile(Stream stream)
        {
            _stream = stream;
            ParseFile();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JpegFile"/> class: encodes the image.
        /// </summary>
        internal JpegFile(VintasoftImage image, JpegEncoderSettings settings, IProgressController progressController)
        {
            MemoryStream encoded = new MemoryStream();
            EncodeImage(image, settings, encoded);
            encoded.Position = 0;
            _stream = encoded;
            _ownsStream = true;
            ParseFile();
            // The JFIF resolution is added to the segment list only; the encoded stream is not
            // rewritten until SaveChanges.
            SetResolution(image.Resolution, false);
        }

        #endregion


        #region Properties

        /// <summary>
        /// Gets the page of this file.
        /// </summary>
        public JpegPage Page
        {
            get
            {
                if (_page == null)
                    _page = new JpegPage(_source, 0, this);
                return _page;
            }
        }

        internal JpegColorSpace ColorSpace
        {
            get { return GetFileColorSpace(); }
        }

        internal bool HasAdobeSegment
        {
            get { return _adobe != null; }
        }

        internal bool HasIccColorProfile
        {
            get { return _hasIccColorProfile; }
        }

        internal int EcsCount
        {
            get { return _ecsCount; }
        }

        internal AppSegmentJfif JfifApplicationSegment
        {
            get
            {
                foreach (JpegSegment segment in _segments)
                    if (segment is AppSegmentJfif)
                        return (AppSegmentJfif)segment;
                return null;
            }
            set
            {
                AppSegmentJfif current = JfifApplicationSegment;
                if (current != null)
                    _segments.Remove(current);
                if (value != null)
                    _segments.Insert(0, value);
            }
        }

        #endregion


        #region Methods

        #region Reading

        /// <summary>
        /// Reads the marker segments of the file up to the end of image, noting where the coded image data begins.
        /// </summary>
        void ParseFile()
        {
            _source = new BigEndianImageSource(_stream);
            _source.Position = 0;
            // A file shorter than 4 bytes or not starting with the start-of-image marker is
            // rejected before any segment is read.
            if (_stream.Length < 4 || _source.ReadUInt16() != 0xFFD8)
                throw new JpegFileException();
            _imageDataOffset = -1;
            while (_source.Position < _stream.Length)
            {
                if (_source.ReadByte() != 0xFF)
                    throw new JpegFileException();
                int code = _source.ReadByte();
                // Any number of 0xFF fill bytes may come before a marker code; they are skipped so
                // that only the code byte decides the marker.
                while (code == 0xFF)
                    code = _source.ReadByte();
                // end of image
                if (code == 0xD9)
                    break;
                // markers without a length field
                if (code == 0x01 || (code >= 0xD0 && code <= 0xD7))
                    continue;

                long segmentStart = _source.Position;
                if (segmentStart + 2 > _stream.Length)
                    throw new JpegFileException();
                // The length field counts its own two bytes but not the marker. For example, a
                // length of 16 at segmentStart 20 puts the next marker at 36.
                int segmentLength = _source.ReadUInt16();
                if (segmentLength < 2 || segmentStart + segmentLength > _stream.Length)
                    throw new JpegFileException();
                // The position goes back to the length field because the segment classes read the
                // length themselves.
                _source.Position = segmentStart;

                JpegMarker marker = (JpegMarker)(0xFF00 | code);
                bool isMetadata = (code >= 0xE0 && code <= 0xEF) || code == 0xFE;
                // The image data begins at the 0xFF of the first segment that is not APPn or COM.
                // From there to the end of the stream, Save copies the bytes unchanged, so the
                // frame header, tables, restart interval and scans need not be in the segment list
                // to be written.
                if (!isMetadata && _imageDataOffset < 0)
                    _imageDataOffset = segmentStart - 2;

                JpegSegment segment = null;
                if (isMetadata)
                {
                    // metadata that stands among the image data segments stays with the image data
                    if (_imageDataOffset < 0)
                        segment = ReadMetadataSegment(code, marker);
                }
                else if (IsFrameMarker(code))
                {
                    // Only the first frame header is kept; later frame markers are stepped over.
                    if (_frame == null)
                    {
                        _frame = new SegmentBase(_source, marker);
                        segment = _frame;
                    }
                }
                else if (code == 0xDD)
                {
                    RestartIntervalSegment restartInterval = new RestartIntervalSegment(_source);
                    _restartInterval = restartInterval.GetRestartInterval();
                    segment = restartInterval;
                }
                if (segment != null)
                    _segments.Add(segment);

                // The next marker is located from the declared length, whatever the segment class
                // consumed.
                _source.Position = segmentStart + segmentLength;
                // the entropy-coded data follows the scan header
                if (code == 0xDA)
                    SkipEntropyCodedData();
            }
            if (_frame == null)
                throw new JpegFileException();
        }

        /// <summary>
        /// Within C0..CF, the codes C4, C8 and CC are not frame headers, so they are excluded.
        /// </summary>
        static bool IsFrameMarker(int code) =>
            code >= 0xC0 && code <= 0xCF && code != 0xC4 && code != 0xC8 && code != 0xCC;

        JpegSegment ReadMetadataSegment(int code, JpegMarker marker)
        {
            switch (code)
            {
                case 0xE0:
                    if (AppSegmentJfif.IsJfifHeader(_stream))
                        return new AppSegmentJfif(_source);
                    if (AppSegmentJfif.HasBytes(_stream, JfxxIdentifier))
                        return new JfxxThumbnailSegment(_source);
                    break;
                case 0xE1:
                    if (ExifBlock.IsExifHeader(_stream))
                        return new ExifBlock(_source);
                    if (XmpSegment.IsXmpHeader(_stream))
                        return new XmpSegment(_source);
                    break;
                case 0xE2:
                    // ICC profile chunks get no typed segment; they fall through to a plain
                    // AppSegment, and GetIccProfile depends on finding them that way.
                    if (AppSegmentJfif.HasBytes(_stream, IccIdentifier))
                        _hasIccColorProfile = true;
                    else if (FpxrBlock.IsFpxrHeader(_stream))
                        return new FpxrBlock(_source);
                    break;
                case 0xE7:
                    if (AppSegmentJfif.HasBytes(_stream, BinaryAnnotationsIdentifier))
                        return new ProprietarySegmentA(_source);
                    break;
                case 0xED:
                    if (PhotoshopSegment.IsPhotoshopHeader(_stream))
                        return new PhotoshopSegment(_source);
                    break;
                case 0xEE:
                    if (AppSegmentJfif.HasBytes(_stream, AdobeIdentifier))
                    {
                        _adobe = new AdobeApp14Block(_source);
                        return _adobe;
                    }
                    break;
                case 0xFE:
                    return new CommentSegment(_source);
            }
            // Unrecognized APPn segments are still kept, so they can take part in saving.
            return new AppSegment(_source, marker);
        }

        /// <summary>
        /// Moves past the entropy-coded data of a scan, counting its restart intervals.
        /// </summary>
        void SkipEntropyCodedData()
        {
            // The count covers the scan's first entropy-coded segment plus one more per restart
            // marker. For example, one scan containing 3 RST markers adds 4.
            _ecsCount++;
            while (_source.Position < _stream.Length)
            {
                if (_source.ReadByte() != 0xFF)
                    continue;
                // A 0xFF as the very last byte ends the scan data.
                if (_source.Position >= _stream.Length)
                    break;
                int code = _source.ReadByte();
                // 0xFF 0x00 is a stuffed data byte. For 0xFF 0xFF, the second byte is stepped back
                // onto so it can start a marker.
                if (code == 0x00 || code == 0xFF)
                {
                    if (code == 0xFF)
                        _source.Position--;
                    continue;
                }
                if (code >= 0xD0 && code <= 0xD7)
                {
                    _ecsCount++;
                    continue;
                }
                // Any other marker ends the scan data. Both bytes are rewound so ParseFile reads
                // this marker next.
                _source.Position -= 2;
                break;
            }
        }

        internal List<JpegSegment> GetSegments() =>
            _segments;

        internal void AddSegment(JpegSegment segment)
        {
            _segments.Add(segment);
        }

        #endregion


        #region Information

        internal ImageInfo GetFileInfo()
        {
            // Every frame with more than one component, including four-component frames, is
            // reported as 24 bits per pixel.
            int bitsPerPixel = (_frame.componentIds.Length == 1) ? 8 : 24;
            Palette palette = (bitsPerPixel == 8) ? Palette.CreateGrayscalePalette() : new Palette();
            return new ImageInfo(_frame.width, _frame.height, bitsPerPixel, palette, GetResolution());
        }

        Resolution GetResolution()
        {
            AppSegmentJfif jfif = JfifApplicationSegment;
            Resolution? resolution = (jfif != null) ? jfif.GetResolution() : null;
            // Without a JFIF segment or a density, the screen resolution is reported.
            return resolution.HasValue ? resolution.Value : Resolution.ScreenResolution;
        }

        internal bool HasResolution()
        {
            AppSegmentJfif jfif = JfifApplicationSegment;
            return jfif != null && jfif.GetResolution().HasValue;
        }

        internal void SetResolution(Resolution resolution, bool saveChanges)
        {
            AppSegmentJfif jfif = JfifApplicationSegment;
            if (jfif == null)
            {
                jfif = new AppSegmentJfif();
                JfifApplicationSegment = jfif;
            }
            jfif.units = JfifResolutionUnit.DotsPerInch;
            // Densities are whole dots per inch, and Math.Round rounds halves to even. For
            // example, 299.6 gives 300 and 72.5 gives 72.
            jfif.xDensity = (int)Math.Round(resolution.Horizontal);
            jfif.yDensity = (int)Math.Round(resolution.Vertical);
            if (saveChanges)
                SaveChanges(null);
        }

        /// <summary>
        /// For example, precision 8 with 3 components gives 24, and precision 12 with 1 component
        /// gives 12.
        /// </summary>
        internal int GetSourceBitsPerPixel() =>
            _frame.precision * _frame.componentIds.Length;

        internal JpegOperationMode GetFileCompressionType()
        {
            // Only SOF0 and SOF2 are told apart; every other frame type is reported as sequential
            // extended.
            switch (_frame.GetMarker())
            {
                case JpegMarker.SOF0:
                    return JpegOperationMode.SequentialBaseline;
                case JpegMarker.SOF2:
                    return JpegOperationMode.Progressive;
            }
            return JpegOperationMode.SequentialExtended;
        }

        internal JpegColorSpace GetFileColorSpace()
        {
            switch (_frame.componentIds.Length)
            {
                case 1:
                    return JpegColorSpace.Grayscale;
                case 3:
                    // An Adobe segment decides the color space before the component ids are looked
                    // at.
                    if (_adobe != null)
                        return _adobe.HasTransform() ? JpegColorSpace.YCbCr : JpegColorSpace.RGB;
                    // component ids 'R', 'G', 'B' mark an RGB frame
                    if (_frame.componentIds[0] == 0x52 && _frame.componentIds[1] == 0x47 && _frame.componentIds[2] == 0x42)
                        return JpegColorSpace.RGB;
                    return JpegColorSpace.YCbCr;
                case 4:
                    if (_adobe != null && _adobe.HasTransform())
                        return JpegColorSpace.YCbCrK;
                    return JpegColorSpace.CMYK;
            }
            return JpegColorSpace.Unsupported2;
        }

        internal int GetImageMcuHeight()
        {
            int maxFactor = 1;
            if (_frame.componentIds.Length > 1)
                foreach (byte factor in _frame.verticalFactors)
                    maxFactor = Math.Max(maxFactor, factor);
            // A single-component frame always has an 8-row MCU. Otherwise the MCU height is 8
            // times the largest vertical factor; for example, factors 2, 1, 1 give 16.
            return 8 * maxFactor;
        }

        internal int GetRestartInterval() =>
            _restartInterval;

        internal bool CanGetImageRect()
        {
            // Row ranges can be requested only for SOF0, SOF1 and SOF2 frames.
            switch (_frame.GetMarker())
            {
                case JpegMarker.SOF0:
                case JpegMarker.SOF1:
                case JpegMarker.SOF2:
                    return true;
            }
            return false;
        }

        #endregion


        #region Metadata

        internal ExifData GetExif()
        {
            // The result is cached. When several Exif blocks exist, the last one in the list is
            // used, the same block that SetExif replaces.
            if (_exif == null)
                foreach (JpegSegment segment in _segments)
                    if (segment is ExifBlock)
                        _exif = new ExifData(((ExifBlock)segment).GetData());
            return _exif;
        }

        internal void SetExif(ExifData exif)
        {
            _exif = exif;
            ExifBlock block = null;
            foreach (JpegSegment segment in _segments)
                if (segment is ExifBlock)
                    block = (ExifBlock)segment;
            if (exif == null)
            {
                if (block != null)
                    _segments.Remove(block);
                return;
            }
            if (block == null)
            {
                block = new ExifBlock();
                _segments.Add(block);
            }
            block.SetData(exif.GetData());
        }

        /// <summary>
        /// Joins the ICC profile chunks of the APP2 ICC_PROFILE segments (identifier, chunk number,
        /// chunk count, chunk data) in the order of their chunk numbers.
        /// </summary>
        internal byte[] GetIccProfile()
        {
            SortedList<int, byte[]> chunks = new SortedList<int, byte[]>();
            foreach (JpegSegment segment in _segments)
            {
                if (segment.GetMarker() != JpegMarker.App2 || !(segment is AppSegment))
                    continue;
                byte[] data = ((AppSegment)segment).GetData();
                // With n the identifier length, the chunk number is at data[n] and the chunk data
                // starts at n + 2. The chunk count byte is not checked.
                int header = IccIdentifier.Length + 2;
                if (data.Length < header || !HasPrefix(data, IccIdentifier))
                    continue;
                byte[] chunk = new byte[data.Length - header];
                Array.Copy(data, header, chunk, 0, chunk.Length);
                // Chunks are ordered by chunk number; a repeated number keeps the later chunk.
                chunks[data[IccIdentifier.Length]] = chunk;
            }
            if (chunks.Count == 0)
                return null;
            MemoryStream profile = new MemoryStream();
            foreach (byte[] chunk in chunks.Values)
                profile.Write(chunk, 0, chunk.Length);
            return profile.ToArray();
        }

        /// <summary>
        /// The caller must ensure data is at least as long as prefix.
        /// </summary>
        static bool HasPrefix(byte[] data, byte[] prefix)
        {
            for (int i = 0; i < prefix.Length; i++)
                if (data[i] != prefix[i])
                    return false;
            return true;
        }

        internal byte[] GetBinaryAnnotationsData()
        {
            foreach (JpegSegment segment in _segments)
                if (segment is ProprietarySegmentA)
                    return ((ProprietarySegmentA)segment).GetData();
            return null;
        }

        internal void SetBinaryAnnotationsData(byte[] value)
        {
            SetSegmentData<ProprietarySegmentA>(value, () => new ProprietarySegmentA());
        }

        internal byte[] GetXmpAnnotationsData()
        {
            foreach (JpegSegment segment in _segments)
                if (segment is ProprietarySegmentB)
                    return ((ProprietarySegmentB)segment).GetData();
            return null;
        }

        internal void SetXmpAnnotationsData(byte[] value)
        {
            SetSegmentData<ProprietarySegmentB>(value, () => new ProprietarySegmentB());
        }

        /// <summary>
        /// A null value removes the segment. Otherwise the last matching segment is updated, or a
        /// new one is appended at the end of the list.
        /// </summary>
        void SetSegmentData<T>(byte[] value, Func<T> create) where T : ApplicationSegment
        {
            T found = null;
            foreach (JpegSegment segment in _segments)
                if (segment is T)
                    found = (T)segment;
            if (value == null)
            {
                if (found != null)
                    _segments.Remove(found);
                return;
            }
            if (found == null)
            {
                found = create();
                _segments.Add(found);
            }
            found.SetData(value);
        }

        #endregion


        #region Decoding

        internal VintasoftImage GetImage(DecodingSettings decodingSettings, EventHandler<ProgressEventArgs> imageLoadingProgress)
        {
            return GetImageRect(0, _frame.height, 1, decodingSettings, imageLoadingProgress);
        }

        internal VintasoftImage GetImageRect(int firstRowIndex, int rowCount, int scale, DecodingSettings decodingSettings,
            EventHandler<ProgressEventArgs> imageLoadingProgress)
        {
            return GetImageRect(firstRowIndex, rowCount, scale, decodingSettings, imageLoadingProgress, null);
        }

        internal VintasoftImage GetImageRect(int firstRowIndex, int rowCount, int scale, DecodingSettings decodingSettings,
            EventHandler<ProgressEventArgs> imageLoadingProgress, EventHandler<IntermediateImageRequestEventArgs> intermediateImageRequest)
        {
            // Only a full, unscaled image goes to the codec's own decoder. A null result from it
            // falls back to GDI+.
            if (firstRowIndex == 0 && rowCount >= _frame.height && scale == 1)
            {
                VintasoftImage decoded = DecodeImage();
                if (decoded != null)
                    return decoded;
            }
            byte[] fileData = new byte[_stream.Length];
            _stream.Position = 0;
            int read = 0;
            while (read < fileData.Length)
            {
                int count = _stream.Read(fileData, read, fileData.Length - read);
                // A stream shorter than its reported length is treated as a broken file.
                if (count <= 0)
                    throw new JpegFileException();
                read += count;
            }
            using (MemoryStream memoryStream = new MemoryStream(fileData))
            using (Bitmap bitmap = new Bitmap(memoryStream))
            {
                // The requested row count is clamped to the rows left below firstRowIndex.
                Rectangle rect = new Rectangle(0, firstRowIndex, bitmap.Width, Math.Min(rowCount, bitmap.Height - firstRowIndex));
                // Rounds up, keeping at least 1. For example, 1000 rows at scale 3 give 334.
                int width = Math.Max(1, (rect.Width + scale - 1) / scale);
                int height = Math.Max(1, (rect.Height + scale - 1) / scale);
                VintasoftImage image;
                if (rect.Y == 0 && rect.Height == bitmap.Height && scale == 1)
                {
                    image = new VintasoftImage(new GdiBitmapAdapter((Image)bitmap.Clone()), true); // the bitmap is disposed below
                }
                else
                {
                    using (Bitmap part = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format24bppRgb))
                    {
                        using (Graphics g = Graphics.FromImage(part))
                            g.DrawImage(bitmap, new Rectangle(0, 0, width, height), rect, GraphicsUnit.Pixel);
                        image = new VintasoftImage(new GdiBitmapAdapter((Image)part.Clone()), true);
                    }
                }
                Resolution resolution = GetResolution();
                // The resolution is divided by the scale, so the physical size of the image stays
                // the same.
                image.Resolution = new Resolution(resolution.Horizontal / scale, resolution.Vertical / scale);
                return image;
            }
        }

        internal VintasoftImage GetThumbnail(Size size, EventHandler<ProgressEventArgs> thumbnailLoadingProgress)
        {
            foreach (JpegSegment segment in _segments)
                if (segment is JfxxThumbnailSegment)
                    return ((JfxxThumbnailSegment)segment).ToImage();
            return null;
        }

        #endregion


        #region Saving

        /// <summary>
        /// Writes the file: start of image, the application and comment segments, then the coded image data.
        /// </summary>
        internal void Save(Stream stream)
        {
            Save(stream, null);
        }

        internal void Save(Stream stream, IProgressController progressController)
        {
            // Only application and comment segments come from the list. Everything from
            // _imageDataOffset onward, including end of image and any trailing bytes, is copied
            // from the current stream.
            BigEndianImageSource target = new BigEndianImageSource(stream);
            target.WriteUInt16(0xFFD8);
            foreach (JpegSegment segment in _segments)
                if (segment is ApplicationSegment || segment is CommentSegment)
                    segment.Write(target);
            _stream.Position = _imageDataOffset;
            byte[] buffer = new byte[81920];
            int count;
            while ((count = _stream.Read(buffer, 0, buffer.Length)) > 0)
                stream.Write(buffer, 0, count);
        }

        internal void SaveChanges(IProgressController progressController)
        {
            foreach (JpegSegment segment in _segments)
                if (segment is ApplicationSegment)
                    ((ApplicationSegment)segment).LoadData();
            // The file is built in memory first, because Save reads the current stream that is
            // about to be truncated. The stream must therefore be seekable and writable.
            MemoryStream result = new MemoryStream();
            Save(result, progressController);
            _stream.SetLength(0);
            result.WriteTo(_stream);
            _stream.Flush();
            // The parsed state is cleared and the rewritten stream is parsed again, so the fields
            // match the new bytes.
            _segments.Clear();
            _frame = null;
            _adobe = null;
            _exif = null;
            _ecsCount = 0;
            _hasIccColorProfile = false;
            ParseFile();
        }

        #endregion

        /// <summary>
        /// Releases the stream of an encoded file.
        /// </summary>
        public void Dispose()
        {
            // Only a stream created by this class is disposed; a stream passed in by the caller
            // stays open.
            if (_ownsStream && _stream != null)
                _stream.Dispose();
            _stream = null;
        }

        #endregion

    }
}
