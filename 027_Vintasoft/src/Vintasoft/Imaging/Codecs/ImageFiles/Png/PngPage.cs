using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

using ColorConversion;

using Vintasoft.Imaging.Codecs.Decoders;
using Vintasoft.Imaging.Codecs.Encoders;
using Vintasoft.Imaging.Utils;

namespace Vintasoft.Imaging.Codecs.ImageFiles.Png
{
    /// <summary>
    /// The page of a PNG file: the image described by the header, palette, physical dimensions and
    /// data chunks of the file.
    /// </summary>
    public class PngPage : ImagePage
    {

        #region Constants

        /// <summary>
        /// The maximal number of bytes in one data chunk that the page writes.
        /// </summary>
        const int MaxDataChunkLength = 65536;

        const string AnimationControlChunkType = "acTL";

        /// <summary>
        /// Start column, start row, column step and row step of the 7 passes of an interlaced image.
        /// </summary>
        static readonly int[][] Adam7Passes = new int[][] {
            new int[] { 0, 0, 8, 8 }, new int[] { 4, 0, 8, 8 }, new int[] { 0, 4, 4, 8 }, new int[] { 2, 0, 4, 4 },
            new int[] { 0, 2, 2, 4 }, new int[] { 1, 0, 2, 2 }, new int[] { 0, 1, 1, 2 } };

        #endregion



        #region Fields

        List<PngChunk> _chunks = new List<PngChunk>();

        HeaderChunk _header;

        PaletteChunk _palette;

        PhysicalDimensionsChunk _physicalDimensions;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a page of the chunks of a PNG file.
        /// </summary>
        /// <param name="source">The file source.</param>
        /// <param name="chunks">The chunks of the file, in file order.</param>
        internal PngPage(ImageFileSource source, PngChunk[] chunks)
            : base(source, 0L)
        {
            foreach (PngChunk chunk in chunks)
            {
                if (chunk == null)
                    continue;
                _chunks.Add(chunk);
                if (chunk is HeaderChunk && _header == null)
                    _header = (HeaderChunk)chunk;
                else if (chunk is PaletteChunk && _palette == null)
                    _palette = (PaletteChunk)chunk;
                else if (chunk is PhysicalDimensionsChunk && _physicalDimensions == null)
                    _physicalDimensions = (PhysicalDimensionsChunk)chunk;
            }
            if (_header == null)
                throw new PngFileException(ProcessingStage.Header);
            SetLength(source.Length);
            GetPixelFormat();
        }

        /// <summary>
        /// Initializes a page that holds the specified image, encoded with the specified settings.
        /// </summary>
        internal PngPage(VintasoftImage image, PngEncoderSettings encoderSettings, IProgressController progressController)
            : base(null, -1L)
        {
            _header = new HeaderChunk(image);
            _chunks.Add(_header);

            if (_header.ColorType() == ScanFlag.Indexed)
            {
                _palette = new PaletteChunk();
                _palette.Palette(image.Palette.GetAsArray());
                _chunks.Add(_palette);
            }

            _physicalDimensions = new PhysicalDimensionsChunk();
            _physicalDimensions.Resolution(image.Resolution);
            _chunks.Add(_physicalDimensions);

            byte[] data = ZlibHelper.Compress(EncodeRows(image, encoderSettings), encoderSettings.CompressionLevel);
            for (int offset = 0; offset < data.Length || offset == 0; offset += MaxDataChunkLength)
            {
                byte[] part = new byte[Math.Min(MaxDataChunkLength, data.Length - offset)];
                Array.Copy(data, offset, part, 0, part.Length);
                DataChunk dataChunk = new DataChunk();
                dataChunk.ImageData(part);
                _chunks.Add(dataChunk);
            }

            _chunks.Add(new EndChunk());
        }

        #endregion



        #region Properties

        public override int Width
        {
            get { return (int)_header.Width(); }
        }

        public override int Height
        {
            get { return (int)_header.Height(); }
        }

        /// <summary>
        /// Gets the bits per pixel of the image the page gives.
        /// </summary>
        public override int BitsPerPixel
        {
            get { return VintasoftBitmap.GetBitsPerPixel(PixelFormat); }
        }

        /// <summary>
        /// Gets the bits per pixel as stored in the file.
        /// </summary>
        public override int SourceBitsPerPixel
        {
            get { return _header.BitDepth() * GetChannelCount(); }
        }

        public override Resolution Resolution
        {
            get
            {
                if (HasResolution)
                    return _physicalDimensions.Resolution();
                return new Resolution(ImagingEnvironment.ScreenDpiX, ImagingEnvironment.ScreenDpiY);
            }
            set
            {
                OnChanging(EventArgs.Empty);
                if (_physicalDimensions == null)
                {
                    _physicalDimensions = new PhysicalDimensionsChunk();
                    _chunks.Insert(_chunks.IndexOf(_header) + 1, _physicalDimensions);
                }
                _physicalDimensions.Resolution(value);
                OnChanged(new ImageFileBlockSourceInfoChangedEventArgs());
            }
        }

        public override bool HasResolution
        {
            get { return _physicalDimensions != null && !_physicalDimensions.Resolution().IsEmpty(); }
        }

        public override Palette Palette
        {
            get
            {
                switch (PixelFormat)
                {
                    case PixelFormat.BlackWhite:
                        return Palette.CreateBlackWhitePalette();
                    case PixelFormat.Indexed1:
                    case PixelFormat.Indexed4:
                    case PixelFormat.Indexed8:
                        if (_header.ColorType() == ScanFlag.Grayscale)
                            return new Palette(GetGrayColors(_header.BitDepth()));
                        if (_palette == null)
                            throw new PngFileException(ProcessingStage.Palette);
                        return new Palette(_palette.Palette());
                }
                return null;
            }
        }

        /// <summary>
        /// Gets the pixel format of the image the page gives.
        /// </summary>
        public PixelFormat PixelFormat
        {
            get { return GetPixelFormat(); }
        }

        #endregion



        #region Methods

        #region PUBLIC

        public override VintasoftImage GetImage(DecodingSettings decodingSettings, EventHandler<ProgressEventArgs> progressDelegate)
        {
            return GetImage(progressDelegate);
        }

        /// <summary>
        /// Decodes the image of the page.
        /// </summary>
        public VintasoftImage GetImage(EventHandler<ProgressEventArgs> progressDelegate)
        {
            int width = Width;
            int height = Height;
            int sourceRowLength = GetRowLength(width);
            byte[] rows = ReadRows(width, height, sourceRowLength);

            PixelFormat pixelFormat = PixelFormat;
            VintasoftImage image = new VintasoftImage(width, height, pixelFormat);
            image.Resolution = Resolution;
            Palette palette = Palette;
            if (palette != null)
                image.Palette.SetColors(palette.GetAsArray());

            PixelManipulator pm = image.GetPixelManipulator();
            pm.LockPixels(new Rectangle(0, 0, width, height), BitmapLockMode.Write);
            try
            {
                byte[] row = new byte[pm.RowWidthInBytes];
                for (int y = 0; y < height; y++)
                {
                    ConvertRowToImage(rows, y * sourceRowLength, row, width);
                    pm.WriteRowData(y, row, 0, row.Length);
                }
            }
            finally
            {
                pm.UnlockPixels();
                image.ClosePixelManipulator(true);
            }
            return image;
        }

        #endregion


        #region INTERNAL

        /// <summary>
        /// Returns a value indicating whether the changes of the page can be written over the
        /// chunks of the file; this is so only when there are none.
        /// </summary>
        /// <summary>
        /// Returns the keywords and texts of the text chunks of the page.
        /// </summary>
        internal Dictionary<string, string> GetTextualInformation()
        {
            Dictionary<string, string> items = new Dictionary<string, string>();
            foreach (PngChunk chunk in _chunks)
                if (chunk is TextChunk)
                    items[((TextChunk)chunk).Keyword()] = ((TextChunk)chunk).Text();
            return items;
        }

        /// <summary>
        /// Replaces the text chunks of the page; they are written before the image data.
        /// </summary>
        internal void SetTextualInformation(Dictionary<string, string> items)
        {
            _chunks.RemoveAll(chunk => chunk is TextChunk);
            int index = _chunks.FindIndex(chunk => chunk is DataChunk);
            if (index < 0)
                index = _chunks.Count;
            foreach (KeyValuePair<string, string> item in items)
                _chunks.Insert(index++, new TextChunk(item.Key, item.Value));
            OnChanged(new ImageFileBlockSourceInfoChangedEventArgs());
        }

        /// <summary>
        /// Gets or sets the annotations of the page in the binary format (an annotations chunk
        /// written before the image data); null when the page has none.
        /// </summary>
        internal byte[] BinaryAnnotations
        {
            get
            {
                AnnotationsChunk chunk = (AnnotationsChunk)_chunks.Find(item => item is AnnotationsChunk);
                return chunk == null ? null : chunk.UncompressedData();
            }
            set
            {
                _chunks.RemoveAll(chunk => chunk is AnnotationsChunk);
                if (value != null)
                {
                    int index = _chunks.FindIndex(chunk => chunk is DataChunk);
                    if (index < 0)
                        index = _chunks.Count;
                    _chunks.Insert(index, new AnnotationsChunk(value));
                }
                OnChanged(new ImageFileBlockSourceInfoChangedEventArgs());
            }
        }

        /// <summary>
        /// Returns a value indicating whether the file is an animated PNG (it holds the animation
        /// control chunk, "acTL" in the APNG format).
        /// </summary>
        internal bool IsAnimated()
        {
            return _chunks.Exists(chunk => chunk.ChunkType == AnimationControlChunkType);
        }

        /// <summary>
        /// Returns the image for a progressive (line step) request; the rows of all passes are
        /// decoded at once, so the complete image is returned for every line step.
        /// </summary>
        internal VintasoftImage GetInterlacedImage(int lineStep, EventHandler<ProgressEventArgs> progressDelegate,
            EventHandler<ImageRendering.IntermediateImageRequestEventArgs> intermediateImageRequest)
        {
            return GetImage(progressDelegate);
        }

        internal bool CanSaveChangesInPlace()
        {
            return !IsChanged;
        }

        /// <summary>
        /// Writes the changes of the page over the chunks of the file (see <see cref="CanSaveChangesInPlace"/>).
        /// </summary>
        internal void SaveChangesInPlace()
        {
        }

        /// <summary>
        /// Returns the chunks to write, in file order.
        /// </summary>
        /// <param name="switchToNewSource">Whether the destination becomes the source of the page.</param>
        internal PngChunk[] GetChunksForSaving(bool switchToNewSource)
        {
            return _chunks.ToArray();
        }

        #endregion


        #region PROTECTED

        protected override void Parse()
        {
        }

        #endregion


        #region PRIVATE

        /// <summary>
        /// Returns the pixel format of the image for the colour type and bit depth of the header.
        /// </summary>
        PixelFormat GetPixelFormat()
        {
            int depth = _header.BitDepth();
            switch (_header.ColorType())
            {
                case ScanFlag.Grayscale:
                    switch (depth)
                    {
                        case 1: return PixelFormat.BlackWhite;
                        case 2:
                        case 4: return PixelFormat.Indexed4;
                        case 8: return PixelFormat.Gray8;
                        case 16: return PixelFormat.Gray16;
                    }
                    break;
                case ScanFlag.Truecolor:
                    if (depth == 8)
                        return PixelFormat.Bgr24;
                    if (depth == 16)
                        return PixelFormat.Bgr48;
                    break;
                case ScanFlag.Indexed:
                    switch (depth)
                    {
                        case 1: return PixelFormat.Indexed1;
                        case 2:
                        case 4: return PixelFormat.Indexed4;
                        case 8: return PixelFormat.Indexed8;
                    }
                    break;
                case ScanFlag.GrayscaleAlpha:
                case ScanFlag.TruecolorAlpha:
                    if (depth == 8)
                        return PixelFormat.Bgra32;
                    if (depth == 16)
                        return PixelFormat.Bgra64;
                    break;
            }
            throw new PngFileException(ProcessingStage.Unsupported, _header.ColorType().ToString() + "/" + depth.ToString());
        }

        int GetChannelCount()
        {
            switch (_header.ColorType())
            {
                case ScanFlag.Truecolor:
                    return 3;
                case ScanFlag.GrayscaleAlpha:
                    return 2;
                case ScanFlag.TruecolorAlpha:
                    return 4;
            }
            return 1;
        }

        /// <summary>
        /// Returns the number of bytes of a stored row of the specified width.
        /// </summary>
        int GetRowLength(int width)
        {
            return (width * SourceBitsPerPixel + 7) / 8;
        }

        static int[] GetGrayColors(int depth)
        {
            int count = 1 << depth;
            int[] colors = new int[count];
            for (int i = 0; i < count; i++)
            {
                int gray = i * 255 / (count - 1);
                colors[i] = unchecked((int)0xFF000000) | (gray << 16) | (gray << 8) | gray;
            }
            return colors;
        }

        /// <summary>
        /// Inflates the data chunks and reverses the row filters; the result holds the stored rows
        /// one after the other, in image order.
        /// </summary>
        byte[] ReadRows(int width, int height, int rowLength)
        {
            byte[] compressed;
            lock (Source != null ? (object)Source.Stream : this)
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    foreach (PngChunk chunk in _chunks)
                    {
                        DataChunk dataChunk = chunk as DataChunk;
                        if (dataChunk != null)
                        {
                            byte[] part = dataChunk.ImageData();
                            stream.Write(part, 0, part.Length);
                        }
                    }
                    compressed = stream.ToArray();
                }
            }
            byte[] data;
            try
            {
                data = ZlibHelper.Decompress(compressed);
            }
            catch (Exception e)
            {
                throw new PngFileException(ProcessingStage.Compression, e.Message);
            }

            int bytesPerPixel = Math.Max(1, SourceBitsPerPixel / 8);
            byte[] rows = new byte[rowLength * height];
            if (_header.InterlaceMethod() == ToggleState.Off)
            {
                UnfilterRows(data, 0, rowLength, height, bytesPerPixel, rows, 0);
                return rows;
            }

            // interlaced: each pass is a reduced image; its pixels go to their places in the rows
            int offset = 0;
            int bits = SourceBitsPerPixel;
            foreach (int[] pass in Adam7Passes)
            {
                int passWidth = (width - pass[0] + pass[2] - 1) / pass[2];
                int passHeight = (height - pass[1] + pass[3] - 1) / pass[3];
                if (passWidth <= 0 || passHeight <= 0)
                    continue;
                int passRowLength = GetRowLength(passWidth);
                byte[] passRows = new byte[passRowLength * passHeight];
                offset = UnfilterRows(data, offset, passRowLength, passHeight, bytesPerPixel, passRows, 0);
                for (int y = 0; y < passHeight; y++)
                {
                    int destRow = (pass[1] + y * pass[3]) * rowLength;
                    for (int x = 0; x < passWidth; x++)
                        CopyBits(passRows, y * passRowLength * 8 + x * bits, rows, destRow * 8 + (pass[0] + x * pass[2]) * bits, bits);
                }
            }
            return rows;
        }

        /// <summary>
        /// Reverses the filters of the rows in data (each with its filter type byte) into rows.
        /// </summary>
        /// <returns>The offset in data after the rows.</returns>
        static int UnfilterRows(byte[] data, int offset, int rowLength, int rowCount, int bytesPerPixel, byte[] rows, int rowsOffset)
        {
            int stride = rowLength + 1;
            // two rows, each with its filter byte: the previous (zero for the first row) and the current
            byte[] buffer = new byte[stride * 2];
            for (int y = 0; y < rowCount; y++)
            {
                if (offset + stride > data.Length)
                    throw new PngFileException(ProcessingStage.ImageData);
                Array.Copy(buffer, stride, buffer, 0, stride);
                Array.Copy(data, offset, buffer, stride, stride);
                offset += stride;
                if (!ScanlineFilters.UndoFilter(buffer, stride + 1, rowLength, bytesPerPixel))
                    throw new PngFileException(ProcessingStage.ImageData);
                Array.Copy(buffer, stride + 1, rows, rowsOffset + y * rowLength, rowLength);
            }
            return offset;
        }

        static void CopyBits(byte[] source, int sourceBit, byte[] dest, int destBit, int count)
        {
            if ((sourceBit & 7) == 0 && (destBit & 7) == 0 && (count & 7) == 0)
            {
                Array.Copy(source, sourceBit >> 3, dest, destBit >> 3, count >> 3);
                return;
            }
            for (int i = 0; i < count; i++, sourceBit++, destBit++)
            {
                int bit = (source[sourceBit >> 3] >> (7 - (sourceBit & 7))) & 1;
                if (bit != 0)
                    dest[destBit >> 3] |= (byte)(0x80 >> (destBit & 7));
                else
                    dest[destBit >> 3] &= (byte)~(0x80 >> (destBit & 7));
            }
        }

        /// <summary>
        /// Converts a stored row (big-endian samples, RGB order) to a row of the image pixel format.
        /// </summary>
        void ConvertRowToImage(byte[] rows, int offset, byte[] row, int width)
        {
            int depth = _header.BitDepth();
            ScanFlag colorType = _header.ColorType();
            Array.Clear(row, 0, row.Length);
            if (depth == 2)
            {
                // 2-bit indices become 4-bit indices
                for (int x = 0; x < width; x++)
                {
                    int index = (rows[offset + (x >> 2)] >> (6 - 2 * (x & 3))) & 3;
                    row[x >> 1] |= (byte)(index << ((x & 1) == 0 ? 4 : 0));
                }
                return;
            }
            if (depth < 8 || (colorType == ScanFlag.Indexed) || (colorType == ScanFlag.Grayscale && depth == 8))
            {
                Array.Copy(rows, offset, row, 0, Math.Min(row.Length, GetRowLength(width)));
                return;
            }
            int channels = GetChannelCount();
            int sampleBytes = depth / 8;
            int destChannels = channels == 1 ? 1 : (channels == 3 ? 3 : 4);
            for (int x = 0; x < width; x++)
            {
                int s = offset + x * channels * sampleBytes;
                int d = x * destChannels * sampleBytes;
                switch (colorType)
                {
                    case ScanFlag.Grayscale:
                        CopySample(rows, s, row, d, sampleBytes);
                        break;
                    case ScanFlag.Truecolor:
                    case ScanFlag.TruecolorAlpha:
                        CopySample(rows, s + 2 * sampleBytes, row, d, sampleBytes);
                        CopySample(rows, s + sampleBytes, row, d + sampleBytes, sampleBytes);
                        CopySample(rows, s, row, d + 2 * sampleBytes, sampleBytes);
                        if (colorType == ScanFlag.TruecolorAlpha)
                            CopySample(rows, s + 3 * sampleBytes, row, d + 3 * sampleBytes, sampleBytes);
                        break;
                    case ScanFlag.GrayscaleAlpha:
                        CopySample(rows, s, row, d, sampleBytes);
                        CopySample(rows, s, row, d + sampleBytes, sampleBytes);
                        CopySample(rows, s, row, d + 2 * sampleBytes, sampleBytes);
                        CopySample(rows, s + sampleBytes, row, d + 3 * sampleBytes, sampleBytes);
                        break;
                }
            }
        }

        /// <summary>
        /// Copies a sample of 1 or 2 bytes; 2-byte samples change from big-endian to little-endian.
        /// </summary>
        static void CopySample(byte[] source, int sourceOffset, byte[] dest, int destOffset, int sampleBytes)
        {
            if (sampleBytes == 1)
            {
                dest[destOffset] = source[sourceOffset];
            }
            else
            {
                dest[destOffset] = source[sourceOffset + 1];
                dest[destOffset + 1] = source[sourceOffset];
            }
        }

        /// <summary>
        /// Reads the rows of the image in the stored layout (see <see cref="HeaderChunk"/>) and
        /// filters them; the result starts each row with its filter type byte.
        /// </summary>
        byte[] EncodeRows(VintasoftImage image, PngEncoderSettings settings)
        {
            int width = image.Width;
            int height = image.Height;
            int rowLength = GetRowLength(width);
            int stride = rowLength + 1;
            int bytesPerPixel = Math.Max(1, SourceBitsPerPixel / 8);
            PixelFormat pixelFormat = image.PixelFormat;
            bool invert = pixelFormat == PixelFormat.BlackWhite && _header.ColorType() == ScanFlag.Grayscale && image.Palette.IsBlackWhiteInverted;

            // the filters the settings allow
            PngFilterMethod method = settings.FilterMethod;
            if (method == PngFilterMethod.Auto)
                method = (_header.ColorType() == ScanFlag.Indexed || _header.BitDepth() < 8) ? PngFilterMethod.Unfiltered : PngFilterMethod.Adaptive;
            List<int> filterTypes = new List<int>();
            if ((method & PngFilterMethod.Unfiltered) != 0 || method == PngFilterMethod.None)
                filterTypes.Add(0);
            if ((method & PngFilterMethod.SubFilter) != 0)
                filterTypes.Add(1);
            if ((method & PngFilterMethod.UpFilter) != 0)
                filterTypes.Add(2);
            if ((method & PngFilterMethod.PaethFilter) != 0)
                filterTypes.Add(4);

            // source: previous and current stored row; the filtered rows go to result
            byte[] source = new byte[stride * 2];
            byte[] candidate = new byte[stride * 2];
            byte[] best = new byte[stride * 2];
            byte[] result = new byte[stride * height];

            PixelManipulator pm = image.GetPixelManipulator();
            pm.LockPixels(new Rectangle(0, 0, width, height), BitmapLockMode.Read);
            try
            {
                byte[] row = new byte[pm.RowWidthInBytes];
                for (int y = 0; y < height; y++)
                {
                    Array.Copy(source, stride, source, 0, stride);
                    pm.ReadRowData(y, row, 0, row.Length);
                    ConvertRowFromImage(row, source, stride + 1, width, pixelFormat, invert);

                    long bestSum = long.MaxValue;
                    foreach (int filterType in filterTypes)
                    {
                        ScanlineFilters.ApplyFilter(source, candidate, stride + 1, rowLength, bytesPerPixel, filterType);
                        long sum = 0;
                        if (filterTypes.Count > 1)
                        {
                            for (int i = stride + 1; i < stride * 2; i++)
                                sum += Math.Abs((int)(sbyte)candidate[i]);
                        }
                        if (sum < bestSum)
                        {
                            bestSum = sum;
                            Array.Copy(candidate, stride, best, stride, stride);
                        }
                    }
                    Array.Copy(best, stride, result, y * stride, stride);
                }
            }
            finally
            {
                pm.UnlockPixels();
                image.ClosePixelManipulator(false);
            }
            return result;
        }

        /// <summary>
        /// Converts a row of the image to the stored layout (RGB order, big-endian samples).
        /// </summary>
        static void ConvertRowFromImage(byte[] row, byte[] dest, int offset, int width, PixelFormat pixelFormat, bool invert)
        {
            int length;
            switch (pixelFormat)
            {
                case PixelFormat.Bgr24:
                case PixelFormat.Bgra32:
                    {
                        int channels = pixelFormat == PixelFormat.Bgr24 ? 3 : 4;
                        for (int x = 0; x < width; x++)
                        {
                            int s = x * channels;
                            int d = offset + s;
                            dest[d] = row[s + 2];
                            dest[d + 1] = row[s + 1];
                            dest[d + 2] = row[s];
                            if (channels == 4)
                                dest[d + 3] = row[s + 3];
                        }
                        return;
                    }
                case PixelFormat.Bgr48:
                case PixelFormat.Bgra64:
                case PixelFormat.Gray16:
                    {
                        int channels = pixelFormat == PixelFormat.Bgr48 ? 3 : (pixelFormat == PixelFormat.Bgra64 ? 4 : 1);
                        for (int x = 0; x < width; x++)
                        {
                            int s = x * channels * 2;
                            int d = offset + s;
                            if (channels == 1)
                            {
                                CopySample(row, s, dest, d, 2);
                                continue;
                            }
                            CopySample(row, s + 4, dest, d, 2);
                            CopySample(row, s + 2, dest, d + 2, 2);
                            CopySample(row, s, dest, d + 4, 2);
                            if (channels == 4)
                                CopySample(row, s + 6, dest, d + 6, 2);
                        }
                        return;
                    }
                default:
                    // 1, 4 and 8 bits per pixel are stored as they are
                    length = (width * VintasoftBitmap.GetBitsPerPixel(pixelFormat) + 7) / 8;
                    Array.Copy(row, 0, dest, offset, length);
                    if (invert)
                    {
                        for (int i = 0; i < length; i++)
                            dest[offset + i] ^= 0xFF;
                    }
                    return;
            }
        }

        #endregion

        #endregion

    }
}
