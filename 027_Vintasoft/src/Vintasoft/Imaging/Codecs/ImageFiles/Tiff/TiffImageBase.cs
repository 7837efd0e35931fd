using System;
using System.Collections.Generic;
using System.IO;

using ICSharpCode.SharpZipLib.Zip.Compression;

using ColorConversion;
using Vintasoft.Imaging.Codecs.Encoders;
using Vintasoft.Imaging.ImageProcessing;
using Vintasoft.Imaging.Utils;

namespace Vintasoft.Imaging.Codecs.ImageFiles.Tiff
{
    /// <summary>
    /// The image data of a TIFF directory: its layout (size, samples, compression, strips or
    /// tiles) and the blocks of data. Data read from a file stays in the file until it is
    /// decoded; data of an encoded image is kept in memory until <see cref="Save"/> writes it.
    /// </summary>
    internal class TiffImageBase : IDisposable
    {
        #region Fields

        ImageFileSource _source;

        int _width;
        int _height;
        ushort[] _bitsPerSample = new ushort[] { 1 };
        ushort _samplesPerPixel = 1;
        TiffCompression _compression = TiffCompression.None;
        int _photometric;
        int _predictor;
        int _t4Options;
        int _rowsPerStrip;
        int _tileWidth;
        int _tileHeight;
        int _planar = 1;
        ushort[] _colorMap;
        byte[] _jpegTables;
        TiffRational _xResolution;
        TiffRational _yResolution;
        BlockInfo[] _strips;
        BlockInfo[] _tiles;

        /// <summary>
        /// The encoded blocks, for data that is not in a file yet.
        /// </summary>
        byte[][] _blockData;

        /// <summary>
        /// The settings of JPEG compression, for data that is encoded as JPEG.
        /// </summary>
        JpegEncoderSettings _jpegSettings;

        bool _isChanged;

        #endregion



        #region Constructors

        /// <summary>
        /// Reads the layout of the image data from the tags of a directory.
        /// </summary>
        internal TiffImageBase(TiffTagCollection tags, ImageFileSource source)
        {
            _source = source;
            _width = GetInt(tags, TiffTagId.ImageWidth, 0);
            _height = GetInt(tags, TiffTagId.ImageLength, 0);
            TiffTag tag = tags.Find(TiffTagId.BitsPerSample);
            if (tag != null)
            {
                long[] values = tag.GetLongValues();
                _bitsPerSample = new ushort[values.Length];
                for (int i = 0; i < values.Length; i++)
                    _bitsPerSample[i] = (ushort)values[i];
            }
            _samplesPerPixel = (ushort)GetInt(tags, TiffTagId.SamplesPerPixel, 1);
            _compression = TiffFile.ConvertCompression(GetInt(tags, TiffTagId.Compression, 1));
            _photometric = GetInt(tags, TiffTagId.PhotometricInterpretation, 1);
            _predictor = GetInt(tags, TiffTagId.Predictor, 0);
            _t4Options = GetInt(tags, TiffTagId.T4Options, 0);
            _planar = GetInt(tags, TiffTagId.PlanarConfiguration, 1);
            // The value is clamped to the height. A missing, zero or negative value makes the
            // whole image one strip.
            _rowsPerStrip = Math.Min(GetInt(tags, TiffTagId.RowsPerStrip, _height), _height);
            if (_rowsPerStrip <= 0)
                _rowsPerStrip = _height;
            tag = tags.Find(TiffTagId.ColorMap);
            if (tag != null)
            {
                long[] values = tag.GetLongValues();
                _colorMap = new ushort[values.Length];
                for (int i = 0; i < values.Length; i++)
                    _colorMap[i] = (ushort)values[i];
            }
            tag = tags.Find(TiffTagId.JPEGTables);
            if (tag != null)
                _jpegTables = tag.Data as byte[];
            tag = tags.Find(TiffTagId.XResolution);
            if (tag != null)
                _xResolution = tag.Data as TiffRational;
            tag = tags.Find(TiffTagId.YResolution);
            if (tag != null)
                _yResolution = tag.Data as TiffRational;
            _strips = ReadBlocks(tags, TiffTagId.StripOffsets, TiffTagId.StripByteCounts);
            _tiles = ReadBlocks(tags, TiffTagId.TileOffsets, TiffTagId.TileByteCounts);
            if (_tiles != null)
            {
                _tileWidth = GetInt(tags, TiffTagId.TileWidth, 0);
                _tileHeight = GetInt(tags, TiffTagId.TileLength, 0);
                // When tile offsets exist they win, and any strip tags are ignored. Tile sizes are
                // read only in that case.
                _strips = null;
            }
        }

        /// <summary>
        /// Copies the image data of another directory, whose tags were copied into <paramref name="tags"/>.
        /// </summary>
        internal TiffImageBase(TiffTagCollection tags, TiffImageBase other)
            : this(tags, other._source)
        {
            // The block array is copied so that Save, which rewrites entries, does not move the
            // other directory's blocks. The in-memory data array is the same one.
            _blockData = other._blockData;
            if (other._strips != null)
                _strips = CopyBlocks(other._strips);
            if (other._tiles != null)
                _tiles = CopyBlocks(other._tiles);
            // This marks the blocks to be written when the directory is saved.
            _isChanged = true;
        }

        /// <summary>
        /// Encodes an image with the compression and layout of the encoder settings.
        /// </summary>
        internal TiffImageBase(VintasoftImage image, TiffEncoderSettings settings, IProgressController progressController)
        {
            if (image == null)
                throw new ArgumentNullException("image");
            if (settings == null)
                throw new ArgumentNullException("settings");

            _width = image.Width;
            _height = image.Height;
            _compression = settings.Compression;
            // Unknown falls back to Zip.
            if (_compression == TiffCompression.Unknown)
                _compression = TiffCompression.Zip;
            if (_compression != TiffCompression.None && _compression != TiffCompression.Packbits &&
                _compression != TiffCompression.Lzw && _compression != TiffCompression.Zip && _compression != TiffCompression.Jpeg &&
                _compression != TiffCompression.CcittGroup4)
                throw new TiffEncoderException(string.Format("{0}", _compression));
            TiffRational.ConvertResolutionToTiffRationals(image.Resolution, out _xResolution, out _yResolution);

            PixelFormat pixelFormat = image.PixelFormat;
            VintasoftImage converted = null;
            if (_compression == TiffCompression.Jpeg)
            {
                // JPEG blocks hold 8-bit gray or colour samples (TIFF Technical Note 2): the image
                // is converted as the JPEG encoder would convert it.
                _jpegSettings = settings.JpegEncoderSettings;
                bool gray = pixelFormat == PixelFormat.BlackWhite || pixelFormat == PixelFormat.Indexed1 ||
                    pixelFormat == PixelFormat.Gray8 || pixelFormat == PixelFormat.Gray16;
                // JPEG takes only Gray8 or Bgr24, so bilevel, indexed and 16-bit grey images
                // become Gray8, and all other formats become Bgr24.
                if (pixelFormat != (gray ? PixelFormat.Gray8 : PixelFormat.Bgr24))
                {
                    converted = new ChangePixelFormatCommand(gray ? PixelFormat.Gray8 : PixelFormat.Bgr24).Execute(image);
                    image = converted;
                    pixelFormat = image.PixelFormat;
                }
            }
            int bitsPerSample;
            switch (pixelFormat)
            {
                case PixelFormat.BlackWhite:
                case PixelFormat.Indexed1:
                    bitsPerSample = 1;
                    _photometric = 3;
                    break;
                case PixelFormat.Indexed4:
                    bitsPerSample = 4;
                    _photometric = 3;
                    break;
                case PixelFormat.Indexed8:
                    bitsPerSample = 8;
                    _photometric = 3;
                    break;
                case PixelFormat.Gray8:
                    bitsPerSample = 8;
                    _photometric = 1;
                    break;
                case PixelFormat.Gray16:
                    bitsPerSample = 16;
                    _photometric = 1;
                    break;
                case PixelFormat.Bgr24:
                    bitsPerSample = 8;
                    _photometric = 2;
                    _samplesPerPixel = 3;
                    break;
                case PixelFormat.Bgra32:
                    bitsPerSample = 8;
                    _photometric = 2;
                    _samplesPerPixel = 4;
                    break;
                case PixelFormat.Bgr48:
                    bitsPerSample = 16;
                    _photometric = 2;
                    _samplesPerPixel = 3;
                    break;
                default:
                    throw new TiffEncoderException(string.Format("{0}", pixelFormat));
            }
            _bitsPerSample = new ushort[_samplesPerPixel];
            for (int i = 0; i < _bitsPerSample.Length; i++)
                _bitsPerSample[i] = (ushort)bitsPerSample;
            // The JPEG encoder writes colour as YCbCr with the chrominance halved both ways: the
            // default YCbCrSubsampling (2, 2) of photometric YCbCr.
            if (_compression == TiffCompression.Jpeg && _photometric == 2)
                _photometric = 6;
            // Group 4 codes bilevel data, stored WhiteIsZero without a colour map.
            if (_compression == TiffCompression.CcittGroup4)
            {
                if (bitsPerSample != 1)
                    throw new TiffEncoderException(string.Format("{0}", pixelFormat));
                _photometric = 0;
            }
            if (_photometric == 3)
            {
                int[] colors = image.Palette.GetAsArray();
                int count = 1 << bitsPerSample;
                // The map holds all reds, then all greens, then all blues, with 1 << bits entries
                // each: 4 bits give 16 entries and 48 values. Entries beyond the palette stay 0.
                _colorMap = new ushort[count * 3];
                for (int i = 0; i < count && i < colors.Length; i++)
                {
                    // Multiplying by 257 maps 0..255 onto 0..65535 (255 * 257 = 65535).
                    _colorMap[i] = (ushort)(((colors[i] >> 16) & 0xFF) * 257);
                    _colorMap[count + i] = (ushort)(((colors[i] >> 8) & 0xFF) * 257);
                    _colorMap[2 * count + i] = (ushort)((colors[i] & 0xFF) * 257);
                }
            }

            byte[] pixels = ReadImageRows(image);
            // WhiteIsZero: the bits of an image whose first colour is the dark one are turned over.
            if (_compression == TiffCompression.CcittGroup4 && (image.Palette.GetAsArray()[0] & 0xFF) < (image.Palette.GetAsArray()[1] & 0xFF))
                for (int i = 0; i < pixels.Length; i++)
                    pixels[i] = (byte)~pixels[i];
            // The converted image is disposed only after its rows have been read.
            if (converted != null)
                converted.Dispose();
            int rowLength = GetRowLength(_width);
            List<byte[]> blocks = new List<byte[]>();
            if (settings.UseTiles)
            {
                // Tile sizes are rounded down to a multiple of 16 with a minimum of 16: 100 gives
                // 96, and 10 gives 16.
                _tileWidth = Math.Max(16, settings.TileSize.Width / 16 * 16);
                _tileHeight = Math.Max(16, settings.TileSize.Height / 16 * 16);
                int tileRowLength = GetRowLength(_tileWidth);
                int bitsPerPixel = GetBitsPerPixel();
                for (int ty = 0; ty < _height; ty += _tileHeight)
                {
                    for (int tx = 0; tx < _width; tx += _tileWidth)
                    {
                        // Parts of edge tiles beyond the image stay zero bytes.
                        byte[] tile = new byte[tileRowLength * _tileHeight];
                        int startByte = tx * bitsPerPixel / 8;
                        // This limits the copy for the last tile column, which extends past the
                        // right edge.
                        int count = Math.Min(tileRowLength, rowLength - startByte);
                        for (int y = 0; y < _tileHeight && ty + y < _height; y++)
                            Array.Copy(pixels, (ty + y) * rowLength + startByte, tile, y * tileRowLength, count);
                        blocks.Add(Compress(tile, tileRowLength, _tileHeight));
                    }
                }
                _tiles = new BlockInfo[blocks.Count];
            }
            else
            {
                // The default holds about 8192 bytes per strip: rows of 3000 bytes give 2 rows per
                // strip, and rows longer than 8192 bytes give 1.
                _rowsPerStrip = settings.RowsPerStrip > 0 ? settings.RowsPerStrip : Math.Max(1, 8192 / Math.Max(1, rowLength));
                // JPEG strips hold whole rows of 16 x 16 blocks, except the last one.
                if (_compression == TiffCompression.Jpeg)
                    _rowsPerStrip = (_rowsPerStrip + 15) / 16 * 16;
                // Max(1, …) keeps at least one row per strip for an image of zero height.
                _rowsPerStrip = Math.Min(_rowsPerStrip, Math.Max(1, _height));
                for (int y = 0; y < _height; y += _rowsPerStrip)
                {
                    int rows = Math.Min(_rowsPerStrip, _height - y);
                    byte[] strip = new byte[rows * rowLength];
                    Array.Copy(pixels, y * rowLength, strip, 0, strip.Length);
                    blocks.Add(Compress(strip, rowLength, rows));
                }
                _strips = new BlockInfo[blocks.Count];
            }
            BlockInfo[] infos = _tiles ?? _strips;
            for (int i = 0; i < infos.Length; i++)
                infos[i] = new BlockInfo(0, blocks[i].Length);
            _blockData = blocks.ToArray();
            _isChanged = true;
        }

        #endregion



        #region Properties

        internal int ImageWidth
        {
            get { return _width; }
        }

        internal int ImageHeight
        {
            get { return _height; }
        }

        internal ushort[] BitsPerSample
        {
            get { return _bitsPerSample; }
        }

        internal ushort SamplesPerPixel
        {
            get { return _samplesPerPixel; }
        }

        internal TiffCompression Compression
        {
            get { return _compression; }
        }

        internal int Photometric
        {
            get { return _photometric; }
        }

        internal int Predictor
        {
            get { return _predictor; }
        }

        internal int RowsPerStrip
        {
            get { return _rowsPerStrip; }
        }

        internal int TileWidth
        {
            get { return _tileWidth; }
        }

        internal int TileHeight
        {
            get { return _tileHeight; }
        }

        internal PlanarConfiguration PlanarConfiguration
        {
            get { return (PlanarConfiguration)_planar; }
        }

        internal ushort[] ColorMap
        {
            get { return _colorMap; }
        }

        internal TiffRational XResolution
        {
            get { return _xResolution; }
        }

        internal TiffRational YResolution
        {
            get { return _yResolution; }
        }

        internal BlockInfo[] Strips
        {
            get { return _strips; }
        }

        internal BlockInfo[] Tiles
        {
            get { return _tiles; }
        }

        /// <summary>
        /// Gets the JPEG block of an old-style JPEG image (none is kept: such data is not decoded).
        /// </summary>
        internal BlockInfo JpegBlock
        {
            get { return null; }
        }

        internal bool IsChanged
        {
            get { return _isChanged; }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Returns the offsets of the blocks when they are written one after another from
        /// <paramref name="startOffset"/>.
        /// </summary>
        internal uint[] GetDataOffset(BlockInfo[] blocks, long startOffset)
        {
            uint[] offsets = new uint[blocks.Length];
            long offset = startOffset;
            for (int i = 0; i < blocks.Length; i++)
            {
                // Offsets are written as 32-bit values. For example, lengths 100 and 51 from
                // offset 8 give offsets 8 and 108.
                offsets[i] = (uint)offset;
                offset += blocks[i].Length;
            }
            return offsets;
        }

        /// <summary>
        /// Returns the lengths of the blocks: 32-bit values when <paramref name="useLong"/> is set
        /// or a length does not fit in 16 bits, otherwise 16-bit values.
        /// </summary>
        internal Array GetDataLength(BlockInfo[] blocks, bool useLong)
        {
            // Lengths are all-or-nothing: one block of 70000 bytes makes every length 32-bit.
            bool fitsShort = true;
            for (int i = 0; i < blocks.Length; i++)
                if (blocks[i].Length > ushort.MaxValue)
                    fitsShort = false;
            if (useLong || !fitsShort)
            {
                uint[] lengths = new uint[blocks.Length];
                for (int i = 0; i < blocks.Length; i++)
                    lengths[i] = (uint)blocks[i].Length;
                return lengths;
            }
            ushort[] shortLengths = new ushort[blocks.Length];
            for (int i = 0; i < blocks.Length; i++)
                shortLengths[i] = (ushort)blocks[i].Length;
            return shortLengths;
        }

        internal Array GetStripOffsets()
        {
            return GetOffsets(_strips);
        }

        internal Array GetTileOffsets()
        {
            return GetOffsets(_tiles);
        }

        /// <summary>
        /// Writes the blocks of data at the end of <paramref name="source"/>; the blocks then
        /// point to their new places.
        /// </summary>
        internal void Save(ImageFileSource source, IProgressController progressController)
        {
            BlockInfo[] blocks = _tiles ?? _strips;
            if (blocks == null)
                return;
            for (int i = 0; i < blocks.Length; i++)
            {
                // On cancel, the blocks written so far already point to their new places.
                if (progressController != null && progressController.IsCanceled)
                    throw new OperationCanceledException();
                // The block is read before anything is written, from memory or from the old
                // source.
                byte[] data = ReadBlock(i);
                long position = source.Length;
                // Each block starts at an even offset. A zero byte pads after an odd length.
                if ((position & 1) != 0)
                {
                    source.Position = position;
                    source.WriteByte(0);
                    position++;
                }
                source.Position = position;
                source.WriteBytes(data);
                blocks[i] = new BlockInfo(position, data.Length);
            }
            _blockData = null;
            // Later reads come from the target, since the in-memory data is dropped.
            _source = source;
            _isChanged = false;
        }

        /// <summary>
        /// Decodes the image.
        /// </summary>
        internal VintasoftImage GetImage()
        {
            // Separate planes of samples are not decoded.
            if (_planar == 2 && _samplesPerPixel > 1)
                throw new TiffFileException(string.Format("PlanarConfiguration {0}", _planar));
            byte[] pixels = DecodeRows(0, _height);
            return CreateImage(pixels, _height);
        }

        /// <summary>
        /// Decodes the rows of the strips from <paramref name="firstStrip"/> to <paramref name="lastStrip"/>.
        /// </summary>
        internal VintasoftImage GetStripsImage(int firstStrip, int lastStrip)
        {
            // For example, with 16 rows per strip, strips 2 to 3 cover rows 32 to 63, clipped to
            // the height.
            int top = firstStrip * _rowsPerStrip;
            int bottom = Math.Min(_height, (lastStrip + 1) * _rowsPerStrip);
            byte[] pixels = DecodeRows(top, bottom - top);
            return CreateImage(pixels, bottom - top);
        }

        /// <summary>
        /// Replaces the pixels of one strip or tile with the pixels of <paramref name="image"/>
        /// (the size of the block's rectangle, the pixel format of the page); the block is encoded
        /// again with the page's compression and predictor and written when the directory is saved.
        /// </summary>
        internal void SetBlockImage(int index, VintasoftImage image)
        {
            BlockInfo[] blocks = _tiles ?? _strips;
            if (blocks == null)
                throw new TiffFileException("StripOffsets");
            if (index < 0 || index >= blocks.Length)
                throw new ArgumentOutOfRangeException("index");
            if (image.PixelFormat != GetPixelFormat())
                throw new TiffFileException(string.Format("{0}", image.PixelFormat));
            // Only these compressions can be encoded again in place.
            if (_compression != TiffCompression.None && _compression != TiffCompression.Packbits &&
                _compression != TiffCompression.Lzw && _compression != TiffCompression.Zip)
                throw new TiffFileException(string.Format("{0}", _compression));

            byte[] pixels = ReadImageRows(image);
            int imageRowLength = GetRowLength(image.Width);
            int rowLength = _tiles != null ? GetRowLength(_tileWidth) : GetRowLength(_width);
            // The last strip may be shorter: with height 100 and 32 rows per strip, strip 3 has 4
            // rows.
            int rows = _tiles != null ? _tileHeight : Math.Min(_rowsPerStrip, _height - index * _rowsPerStrip);
            byte[] block = new byte[rowLength * rows];
            for (int y = 0; y < rows && y < image.Height; y++)
                Array.Copy(pixels, y * imageRowLength, block, y * rowLength, Math.Min(rowLength, imageRowLength));
            // The steps run in the reverse order of decoding: byte order of the file, then
            // inversion for WhiteIsZero, then the predictor. Decompress undoes the predictor
            // first, and CreateImage then swaps and inverts.
            if (_bitsPerSample[0] == 16 && _source is TiffFileSource && ((TiffFileSource)_source).IsBigEndian())
            {
                for (int i = 0; i + 1 < block.Length; i += 2)
                {
                    byte b = block[i];
                    block[i] = block[i + 1];
                    block[i + 1] = b;
                }
            }
            if (_photometric == 0 && _bitsPerSample[0] == 16)
            {
                for (int i = 0; i < block.Length; i++)
                    block[i] = (byte)~block[i];
            }
            if (_predictor == 2)
                ApplyPredictor(block, rowLength, rows);

            // Entries left null here are read from the file by ReadBlock.
            if (_blockData == null)
                _blockData = new byte[blocks.Length][];
            _blockData[index] = Compress(block, rowLength, rows);
            blocks[index] = new BlockInfo(0, _blockData[index].Length);
            _isChanged = true;
        }

        /// <summary>
        /// Returns the pixel format of the decoded image.
        /// </summary>
        internal PixelFormat GetPixelFormat()
        {
            // Only the first BitsPerSample entry decides the format.
            int bits = _bitsPerSample.Length > 0 ? _bitsPerSample[0] : 1;
            switch (_photometric)
            {
                case 0:
                case 1:
                    if (_samplesPerPixel == 1)
                    {
                        if (bits == 1)
                            return PixelFormat.Indexed1;
                        if (bits == 4)
                            return PixelFormat.Indexed4;
                        if (bits == 8)
                            return _photometric == 1 ? PixelFormat.Gray8 : PixelFormat.Indexed8;
                        if (bits == 16)
                            return PixelFormat.Gray16;
                    }
                    break;
                case 2:
                // YCbCr data comes out of the JPEG decoder as BGR, so it maps like RGB.
                case 6:
                    if (bits == 8 && _samplesPerPixel == 3)
                        return PixelFormat.Bgr24;
                    if (bits == 8 && _samplesPerPixel == 4)
                        return PixelFormat.Bgra32;
                    if (bits == 16 && _samplesPerPixel == 3)
                        return PixelFormat.Bgr48;
                    break;
                case 3:
                    if (bits == 1)
                        return PixelFormat.Indexed1;
                    if (bits == 4)
                        return PixelFormat.Indexed4;
                    if (bits == 8)
                        return PixelFormat.Indexed8;
                    break;
            }
            throw new TiffFileException(string.Format("Photometric {0}, {1} x {2} bits", _photometric, _samplesPerPixel, bits));
        }

        /// <summary>
        /// Returns the palette of the decoded image, or null for an image without palette.
        /// </summary>
        internal Palette GetPalette()
        {
            int bits = _bitsPerSample.Length > 0 ? _bitsPerSample[0] : 1;
            // A 16-bit image gets no palette. A WhiteIsZero Gray16 image is inverted in
            // CreateImage instead.
            if (_samplesPerPixel != 1 || bits > 8)
                return null;
            if (_photometric == 3 && _colorMap != null)
            {
                int count = _colorMap.Length / 3;
                int[] colors = new int[count];
                for (int i = 0; i < count; i++)
                    colors[i] = unchecked((int)0xFF000000) | ((_colorMap[i] >> 8) << 16) | ((_colorMap[count + i] >> 8) << 8) | (_colorMap[2 * count + i] >> 8);
                return new Palette(colors);
            }
            if (_photometric == 0)
                return Palette.CreateInvertedGrayscalePalette(1 << bits);
            if (_photometric == 1 && bits < 8)
                return Palette.CreateGrayscalePalette(1 << bits);
            return null;
        }

        internal int GetBitsPerPixel()
        {
            int sum = 0;
            for (int i = 0; i < _samplesPerPixel; i++)
                sum += i < _bitsPerSample.Length ? _bitsPerSample[i] : _bitsPerSample[0];
            return sum;
        }

        public void Dispose()
        {
            // Only the in-memory blocks are dropped. The source stream is not closed here.
            _blockData = null;
        }

        #endregion



        #region Private

        static int GetInt(TiffTagCollection tags, TiffTagId id, int defaultValue)
        {
            TiffTag tag = tags.Find(id);
            if (tag == null)
                return defaultValue;
            return tag.GetBlockValue().ToInt32();
        }

        static BlockInfo[] ReadBlocks(TiffTagCollection tags, TiffTagId offsetsId, TiffTagId lengthsId)
        {
            TiffTag offsetsTag = tags.Find(offsetsId);
            if (offsetsTag == null)
                return null;
            long[] offsets = offsetsTag.GetLongValues();
            TiffTag lengthsTag = tags.Find(lengthsId);
            // A missing lengths tag, or a short one, gives length 0 for the blocks it does not
            // cover.
            long[] lengths = lengthsTag != null ? lengthsTag.GetLongValues() : new long[offsets.Length];
            BlockInfo[] blocks = new BlockInfo[offsets.Length];
            for (int i = 0; i < blocks.Length; i++)
                blocks[i] = new BlockInfo(offsets[i], i < lengths.Length ? lengths[i] : 0);
            return blocks;
        }

        static BlockInfo[] CopyBlocks(BlockInfo[] blocks)
        {
            BlockInfo[] copy = new BlockInfo[blocks.Length];
            for (int i = 0; i < blocks.Length; i++)
                copy[i] = new BlockInfo(blocks[i].Offset, blocks[i].Length);
            return copy;
        }

        static Array GetOffsets(BlockInfo[] blocks)
        {
            if (blocks == null)
                return null;
            uint[] offsets = new uint[blocks.Length];
            for (int i = 0; i < blocks.Length; i++)
                offsets[i] = (uint)blocks[i].Offset;
            return offsets;
        }

        int GetRowLength(int width)
        {
            // The bit count is rounded up to whole bytes: a width of 10 at 1 bit per pixel gives 2
            // bytes.
            return (width * GetBitsPerPixel() + 7) / 8;
        }

        /// <summary>
        /// Returns the stored (compressed) bytes of a block.
        /// </summary>
        byte[] ReadBlock(int index)
        {
            if (_blockData != null && _blockData[index] != null)
                return _blockData[index];
            BlockInfo block = (_tiles ?? _strips)[index];
            // Setting the position and reading must not interleave with other users of the same
            // stream.
            lock (_source.Stream)
            {
                // This check runs before any reading, so a block past the end of the stream throws
                // instead of returning short data.
                if (block.Offset + block.Length > _source.Length)
                    throw new TiffFileException(string.Format("{0} + {1} > {2}", block.Offset, block.Length, _source.Length));
                _source.Position = block.Offset;
                return _source.ReadBytes((int)block.Length);
            }
        }

        /// <summary>
        /// Decodes <paramref name="rowCount"/> rows from row <paramref name="top"/> into one
        /// buffer of TIFF rows.
        /// </summary>
        byte[] DecodeRows(int top, int rowCount)
        {
            int rowLength = GetRowLength(_width);
            byte[] pixels = new byte[rowLength * rowCount];
            if (_tiles != null)
            {
                if (_tileWidth <= 0 || _tileHeight <= 0)
                    throw new TiffFileException("TileWidth");
                int bitsPerPixel = GetBitsPerPixel();
                int tileRowLength = GetRowLength(_tileWidth);
                // Tiles are numbered row by row, so index i sits at column i % tilesAcross and row
                // i / tilesAcross.
                int tilesAcross = (_width + _tileWidth - 1) / _tileWidth;
                for (int i = 0; i < _tiles.Length; i++)
                {
                    int tx = (i % tilesAcross) * _tileWidth;
                    int ty = (i / tilesAcross) * _tileHeight;
                    // Tiles entirely outside the requested rows are not decoded.
                    if (ty + _tileHeight <= top || ty >= top + rowCount)
                        continue;
                    byte[] tile = Decompress(ReadBlock(i), tileRowLength, _tileHeight);
                    int startByte = tx * bitsPerPixel / 8;
                    int count = Math.Min(tileRowLength, rowLength - startByte);
                    for (int y = 0; y < _tileHeight; y++)
                    {
                        int row = ty + y - top;
                        // This skips tile rows outside the range, including the padding below the
                        // image.
                        if (row < 0 || row >= rowCount)
                            continue;
                        Array.Copy(tile, y * tileRowLength, pixels, row * rowLength + startByte, count);
                    }
                }
                return pixels;
            }
            if (_strips == null)
                throw new TiffFileException("StripOffsets");
            // The loop starts at the strip that holds the top row.
            for (int i = top / _rowsPerStrip; i < _strips.Length; i++)
            {
                int stripTop = i * _rowsPerStrip;
                if (stripTop >= top + rowCount)
                    break;
                int rows = Math.Min(_rowsPerStrip, _height - stripTop);
                byte[] strip = Decompress(ReadBlock(i), rowLength, rows);
                for (int y = 0; y < rows; y++)
                {
                    int row = stripTop + y - top;
                    if (row < 0 || row >= rowCount)
                        continue;
                    Array.Copy(strip, y * rowLength, pixels, row * rowLength, rowLength);
                }
            }
            return pixels;
        }

        /// <summary>
        /// Decompresses a block of <paramref name="rows"/> rows and undoes the predictor.
        /// </summary>
        byte[] Decompress(byte[] data, int rowLength, int rows)
        {
            int size = rowLength * rows;
            byte[] result;
            switch (_compression)
            {
                case TiffCompression.None:
                    // Uncompressed data is used as is. A short block is padded with zeros below.
                    result = data;
                    break;
                case TiffCompression.Packbits:
                    result = UnpackBits(data, size);
                    break;
                case TiffCompression.Lzw:
                    result = LzwDecode(data, size);
                    break;
                case TiffCompression.Zip:
                    result = new byte[size];
                    Inflater inflater = new Inflater();
                    inflater.SetInput(data);
                    try
                    {
                        int total = 0;
                        // The loop stops when the block is full, when the stream has finished, or
                        // when the inflater needs input or a dictionary. Truncated data leaves
                        // zeros.
                        while (total < size && !inflater.IsFinished)
                        {
                            int count = inflater.Inflate(result, total, size - total);
                            if (count == 0 && (inflater.IsNeedingInput || inflater.IsNeedingDictionary))
                                break;
                            total += count;
                        }
                    }
                    catch (Exception ex)
                    {
                        throw new TiffFileException(ex.Message, ex);
                    }
                    break;
                case TiffCompression.Jpeg:
                    // Tables given once in JPEGTables (SOI, tables, EOI) go between the block's SOI and its frame.
                    if (_jpegTables != null && _jpegTables.Length > 4)
                    {
                        // The tables stream loses its EOI (last 2 bytes) and the block loses its
                        // SOI (first 2 bytes). For example, 300 bytes of tables and 5000 of data
                        // give 5296 bytes.
                        byte[] joined = new byte[_jpegTables.Length + data.Length - 4];
                        Array.Copy(_jpegTables, joined, _jpegTables.Length - 2);
                        Array.Copy(data, 2, joined, _jpegTables.Length - 2, data.Length - 2);
                        data = joined;
                    }
                    result = DecodeJpeg(data, rowLength, rows);
                    break;
                case TiffCompression.CcittGroup3:
                case TiffCompression.CcittGroup4:
                    // Fax white runs give 0 bits; the photometric interpretation tells their colour.
                    result = CcittFaxCodec.Decode(data, _compression == TiffCompression.CcittGroup4 ? -1 : _t4Options & 1,
                        _tileWidth > 0 ? _tileWidth : _width, rows, true, false);
                    break;
                default:
                    throw new TiffFileException(string.Format("{0}", _compression));
            }
            // Short decoded data is padded with zero bytes to the full block size.
            if (result.Length < size)
                Array.Resize(ref result, size);
            // The predictor is undone after decompression and before any byte swap, because the
            // differences are in the file's byte order.
            if (_predictor == 2)
                UndoPredictor(result, rowLength, rows);
            return result;
        }

        byte[] Compress(byte[] data, int rowLength, int rows)
        {
            switch (_compression)
            {
                case TiffCompression.Packbits:
                    return PackBits(data, rowLength, rows);
                case TiffCompression.Lzw:
                    return LzwEncode(data);
                case TiffCompression.Zip:
                    Deflater deflater = new Deflater();
                    deflater.SetInput(data);
                    // Finish is called before the loop, so the deflater flushes all data and
                    // eventually reports IsFinished.
                    deflater.Finish();
                    MemoryStream stream = new MemoryStream();
                    byte[] buffer = new byte[4096];
                    while (!deflater.IsFinished)
                    {
                        int count = deflater.Deflate(buffer);
                        stream.Write(buffer, 0, count);
                    }
                    return stream.ToArray();
                case TiffCompression.Jpeg:
                    return EncodeJpeg(data, rowLength, rows);
                case TiffCompression.CcittGroup4:
                    return EncodeCcitt(data, rowLength, rows);
                default:
                    // Without compression the same array is returned.
                    return data;
            }
        }

        /// <summary>
        /// Encodes a block of gray or BGR rows as one JPEG stream with its own tables.
        /// </summary>
        byte[] EncodeJpeg(byte[] data, int rowLength, int rows)
        {
            // Padded tiles are encoded whole: 300 bytes at 24 bits per pixel give 100 pixels.
            int width = rowLength * 8 / GetBitsPerPixel();
            using (VintasoftImage block = new VintasoftImage(width, rows, _samplesPerPixel == 1 ? PixelFormat.Gray8 : PixelFormat.Bgr24))
            {
                PixelManipulator pm = block.GetPixelManipulator();
                pm.LockPixels(new System.Drawing.Rectangle(0, 0, width, rows), BitmapLockMode.Write);
                try
                {
                    for (int y = 0; y < rows; y++)
                        pm.WriteRowData(y, data, y * rowLength, rowLength);
                }
                finally
                {
                    pm.UnlockPixels();
                    block.ClosePixelManipulator(true);
                }
                MemoryStream stream = new MemoryStream();
                using (JpegEncoder encoder = new JpegEncoder(_jpegSettings))
                    block.Save(stream, encoder);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Encodes a block of 1-bit rows (0 bits white) as CCITT Group 4 data.
        /// </summary>
        byte[] EncodeCcitt(byte[] data, int rowLength, int rows)
        {
            using (VintasoftImage block = new VintasoftImage(_tileWidth > 0 ? _tileWidth : _width, rows, PixelFormat.BlackWhite))
            {
                PixelManipulator pm = block.GetPixelManipulator();
                pm.LockPixels(new System.Drawing.Rectangle(0, 0, block.Width, rows), BitmapLockMode.Write);
                for (int y = 0; y < rows; y++)
                    pm.WriteRowData(y, data, y * rowLength, rowLength);
                pm.UnlockPixels();
                block.ClosePixelManipulator(true);
                MemoryStream stream = new MemoryStream();
                new CcittEncoder().Encode(block, stream, false);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Decodes a block that is one JPEG stream into gray or BGR rows.
        /// </summary>
        static byte[] DecodeJpeg(byte[] data, int rowLength, int rows)
        {
            byte[] result = new byte[rowLength * rows];
            using (VintasoftImage block = new VintasoftImage(new MemoryStream(data), true))
            {
                PixelManipulator pm = block.GetPixelManipulator();
                pm.LockPixels(new System.Drawing.Rectangle(0, 0, block.Width, block.Height), BitmapLockMode.Read);
                try
                {
                    byte[] row = new byte[pm.RowWidthInBytes];
                    // Rows the decoded image does not supply stay zero.
                    for (int y = 0; y < rows && y < block.Height; y++)
                    {
                        pm.ReadRowData(y, row);
                        Array.Copy(row, 0, result, y * rowLength, Math.Min(rowLength, row.Length));
                    }
                }
                finally
                {
                    pm.UnlockPixels();
                    block.ClosePixelManipulator(false);
                }
            }
            return result;
        }

        /// <summary>
        /// Undoes the horizontal differencing of 8- and 16-bit samples.
        /// </summary>
        void UndoPredictor(byte[] data, int rowLength, int rows)
        {
            int samples = _samplesPerPixel;
            int bits = _bitsPerSample[0];
            // 16-bit samples are in the file's byte order. Data not read from a TIFF file is taken
            // as little-endian.
            bool bigEndian = _source is TiffFileSource && ((TiffFileSource)_source).IsBigEndian();
            for (int y = 0; y < rows; y++)
            {
                int start = y * rowLength;
                if (bits == 8)
                {
                    // Each byte adds the byte one pixel to its left, modulo 256, starting with the
                    // second pixel.
                    for (int i = start + samples; i < start + rowLength; i++)
                        data[i] = (byte)(data[i] + data[i - samples]);
                }
                else if (bits == 16)
                {
                    int step = samples * 2;
                    for (int i = start + step; i + 1 < start + rowLength; i += 2)
                    {
                        int hi = bigEndian ? i : i + 1;
                        int lo = bigEndian ? i + 1 : i;
                        // The sum may exceed 16 bits. The byte casts keep it modulo 65536.
                        int value = (data[hi] << 8 | data[lo]) + (data[hi - step] << 8 | data[lo - step]);
                        data[hi] = (byte)(value >> 8);
                        data[lo] = (byte)value;
                    }
                }
            }
        }

        /// <summary>
        /// Applies the horizontal differencing of 8- and 16-bit samples (the reverse of <see cref="UndoPredictor"/>).
        /// </summary>
        void ApplyPredictor(byte[] data, int rowLength, int rows)
        {
            int samples = _samplesPerPixel;
            int bits = _bitsPerSample[0];
            bool bigEndian = _source is TiffFileSource && ((TiffFileSource)_source).IsBigEndian();
            for (int y = 0; y < rows; y++)
            {
                int start = y * rowLength;
                if (bits == 8)
                {
                    // The pass runs right to left so that each difference uses the left neighbour
                    // before that neighbour changes.
                    for (int i = start + rowLength - 1; i >= start + samples; i--)
                        data[i] = (byte)(data[i] - data[i - samples]);
                }
                else if (bits == 16)
                {
                    int step = samples * 2;
                    // This starts at the last complete 16-bit sample of the row.
                    for (int i = start + (rowLength / 2 - 1) * 2; i >= start + step; i -= 2)
                    {
                        int hi = bigEndian ? i : i + 1;
                        int lo = bigEndian ? i + 1 : i;
                        int value = (data[hi] << 8 | data[lo]) - (data[hi - step] << 8 | data[lo - step]);
                        data[hi] = (byte)(value >> 8);
                        data[lo] = (byte)value;
                    }
                }
            }
        }

        static byte[] UnpackBits(byte[] data, int size)
        {
            byte[] result = new byte[size];
            int src = 0;
            int dst = 0;
            while (src < data.Length && dst < size)
            {
                // A header of 0..127 copies n + 1 literal bytes. A header of -1..-127 repeats the
                // next byte 1 - n times, that is 2 to 128 times. -128 does nothing.
                sbyte n = (sbyte)data[src++];
                if (n >= 0)
                {
                    // The copy is clipped to the output size and to the bytes left in the input.
                    int count = Math.Min(n + 1, Math.Min(size - dst, data.Length - src));
                    Array.Copy(data, src, result, dst, count);
                    src += n + 1;
                    dst += count;
                }
                else if (n != -128 && src < data.Length)
                {
                    byte value = data[src++];
                    for (int i = 0; i < 1 - n && dst < size; i++)
                        result[dst++] = value;
                }
            }
            return result;
        }

        static byte[] PackBits(byte[] data, int rowLength, int rows)
        {
            MemoryStream stream = new MemoryStream();
            // Each row is packed separately, so no run crosses a row boundary.
            for (int y = 0; y < rows; y++)
            {
                int pos = y * rowLength;
                int end = pos + rowLength;
                while (pos < end)
                {
                    int run = 1;
                    while (pos + run < end && run < 128 && data[pos + run] == data[pos])
                        run++;
                    if (run > 1)
                    {
                        // For example, a run of 5 gives the header -4 (0xFC).
                        stream.WriteByte((byte)(1 - run));
                        stream.WriteByte(data[pos]);
                        pos += run;
                        continue;
                    }
                    int literal = 1;
                    // A literal ends just before a pair of equal bytes, which is coded as a run
                    // instead, and holds at most 128 bytes.
                    while (pos + literal < end && literal < 128 &&
                        !(pos + literal + 1 < end && data[pos + literal] == data[pos + literal + 1]))
                        literal++;
                    stream.WriteByte((byte)(literal - 1));
                    stream.Write(data, pos, literal);
                    pos += literal;
                }
            }
            return stream.ToArray();
        }

        /// <summary>
        /// Decodes TIFF LZW data (codes of 9 to 12 bits, most significant bit first, code width
        /// grows one code early).
        /// </summary>
        static byte[] LzwDecode(byte[] data, int size)
        {
            MemoryStream output = new MemoryStream(size);
            byte[][] table = new byte[4096][];
            for (int i = 0; i < 256; i++)
                table[i] = new byte[] { (byte)i };
            int next = 258;
            int width = 9;
            int bitBuffer = 0;
            int bitCount = 0;
            int pos = 0;
            byte[] previous = null;
            while (true)
            {
                while (bitCount < width && pos < data.Length)
                {
                    bitBuffer = (bitBuffer << 8) | data[pos++];
                    bitCount += 8;
                }
                if (bitCount < width)
                    break;
                int code = (bitBuffer >> (bitCount - width)) & ((1 << width) - 1);
                bitCount -= width;
                // Code 257 ends the data and 256 clears the table. Code 258 is the first string
                // entry.
                if (code == 257)
                    break;
                if (code == 256)
                {
                    next = 258;
                    width = 9;
                    previous = null;
                    continue;
                }
                byte[] entry;
                if (code < next && table[code] != null)
                    entry = table[code];
                else if (previous != null && code == next)
                {
                    entry = new byte[previous.Length + 1];
                    Array.Copy(previous, entry, previous.Length);
                    entry[previous.Length] = previous[0];
                }
                else
                    throw new TiffFileException(string.Format("LZW {0}", code));
                output.Write(entry, 0, entry.Length);
                if (previous != null && next < 4096)
                {
                    byte[] added = new byte[previous.Length + 1];
                    Array.Copy(previous, added, previous.Length);
                    added[previous.Length] = entry[0];
                    table[next++] = added;
                }
                previous = entry;
                // The width grows one code early: once entry 510 is added, next is 511 and 511 + 1
                // >= 512, so the following code is read with 10 bits.
                if (next + 1 >= (1 << width) && width < 12)
                    width++;
                // Decoding stops once the block is full, even if no end code follows.
                if (output.Length >= size)
                    break;
            }
            return output.ToArray();
        }

        static byte[] LzwEncode(byte[] data)
        {
            MemoryStream output = new MemoryStream();
            int bitBuffer = 0;
            int bitCount = 0;
            int width = 9;
            Dictionary<long, int> table = new Dictionary<long, int>();
            int next = 258;
            Action<int> write = delegate (int code)
            {
                bitBuffer = (bitBuffer << width) | code;
                bitCount += width;
                while (bitCount >= 8)
                {
                    output.WriteByte((byte)(bitBuffer >> (bitCount - 8)));
                    bitCount -= 8;
                }
                // Only the bits not yet written are kept, at most 7, so the buffer has room for
                // the next 12-bit code.
                bitBuffer &= (1 << bitCount) - 1;
            };
            write(256);
            int prefix = -1;
            for (int i = 0; i < data.Length; i++)
            {
                if (prefix < 0)
                {
                    prefix = data[i];
                    continue;
                }
                long key = ((long)prefix << 8) | data[i];
                int code;
                if (table.TryGetValue(key, out code))
                {
                    prefix = code;
                    continue;
                }
                write(prefix);
                table[key] = next++;
                // This mirrors the decoder's rule exactly, or the two would disagree on code
                // widths.
                if (next + 1 > (1 << width) && width < 12)
                    width++;
                // The table is cleared at 4093, before 12-bit codes would run out at 4096. The
                // clear code is written at the current width.
                if (next >= 4093)
                {
                    write(256);
                    table.Clear();
                    next = 258;
                    width = 9;
                }
                prefix = data[i];
            }
            if (prefix >= 0)
            {
                write(prefix);
                // The decoder adds a table entry when it reads this last code. Counting it here
                // keeps the width of the end code the same on both sides.
                next++;
                if (next + 1 > (1 << width) && width < 12)
                    width++;
            }
            write(257);
            if (bitCount > 0)
                output.WriteByte((byte)(bitBuffer << (8 - bitCount)));
            return output.ToArray();
        }

        /// <summary>
        /// Reads the pixels of an image into TIFF rows (RGB order, 16-bit samples in the file's
        /// byte order is little-endian for new data).
        /// </summary>
        byte[] ReadImageRows(VintasoftImage image)
        {
            int rowLength = GetRowLength(image.Width);
            byte[] pixels = new byte[rowLength * image.Height];
            PixelManipulator pm = image.GetPixelManipulator();
            pm.LockPixels(new System.Drawing.Rectangle(0, 0, image.Width, image.Height), BitmapLockMode.Read);
            try
            {
                byte[] row = new byte[pm.RowWidthInBytes];
                for (int y = 0; y < image.Height; y++)
                {
                    pm.ReadRowData(y, row);
                    Array.Copy(row, 0, pixels, y * rowLength, Math.Min(rowLength, row.Length));
                }
            }
            finally
            {
                pm.UnlockPixels();
                image.ClosePixelManipulator(true);
            }
            // SwapRedBlue checks _photometric, so that field must be set before rows are read.
            SwapRedBlue(pixels, rowLength, image.Height);
            return pixels;
        }

        VintasoftImage CreateImage(byte[] pixels, int rows)
        {
            PixelFormat pixelFormat = GetPixelFormat();
            int rowLength = GetRowLength(_width);
            // A JPEG block is decoded into BGR rows already.
            if (_photometric == 2 && _compression != TiffCompression.Jpeg)
                SwapRedBlue(pixels, rowLength, rows);
            if (_bitsPerSample[0] == 16 && _source is TiffFileSource && ((TiffFileSource)_source).IsBigEndian())
            {
                for (int i = 0; i + 1 < pixels.Length; i += 2)
                {
                    byte b = pixels[i];
                    pixels[i] = pixels[i + 1];
                    pixels[i + 1] = b;
                }
            }
            if (_photometric == 0 && pixelFormat == PixelFormat.Gray16)
            {
                for (int i = 0; i < pixels.Length; i++)
                    pixels[i] = (byte)~pixels[i];
            }

            VintasoftImage image = new VintasoftImage(_width, rows, pixelFormat);
            Palette palette = GetPalette();
            if (palette != null)
                image.Palette.SetColors(palette.GetAsArray());
            PixelManipulator pm = image.GetPixelManipulator();
            pm.LockPixels(new System.Drawing.Rectangle(0, 0, _width, rows), BitmapLockMode.Write);
            try
            {
                for (int y = 0; y < rows; y++)
                    pm.WriteRowData(y, pixels, y * rowLength, rowLength);
            }
            finally
            {
                pm.UnlockPixels();
                image.ClosePixelManipulator(true);
            }
            return image;
        }

        /// <summary>
        /// TIFF stores RGB(A), the image rows hold BGR(A): the first and third sample of each
        /// pixel change places.
        /// </summary>
        void SwapRedBlue(byte[] pixels, int rowLength, int rows)
        {
            if (_photometric != 2)
                return;
            // For Bgr48, pixels are 6 bytes, and bytes 0–1 trade places with bytes 4–5. YCbCr (6)
            // is left as it is.
            int sampleBytes = _bitsPerSample[0] / 8;
            int pixelBytes = sampleBytes * _samplesPerPixel;
            for (int y = 0; y < rows; y++)
            {
                int start = y * rowLength;
                for (int x = 0; x < rowLength / pixelBytes; x++)
                {
                    int p = start + x * pixelBytes;
                    for (int b = 0; b < sampleBytes; b++)
                    {
                        byte t = pixels[p + b];
                        pixels[p + b] = pixels[p + 2 * sampleBytes + b];
                        pixels[p + 2 * sampleBytes + b] = t;
                    }
                }
            }
        }

        #endregion
    }
}
