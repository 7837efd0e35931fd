using System;
using System.Collections.Generic;
using System.IO;

using Vintasoft.Imaging;

namespace ColorConversion
{
    // The rest of the GIF block classes: sub-block data, application (loop count) extension,
    // image descriptor (rows and LZW compression) and the LZW decoding loop.

    internal partial class DataSubBlock
    {
        /// <summary>
        /// Returns the data bytes of the sub-block (without its size byte).
        /// </summary>
        internal byte[] GetData()
        {
            if (_data != null)
                return _data;
            lock (Source.Stream)
            {
                long position = Source.Position;
                Source.Position = Offset + 1;
                byte[] data = Source.ReadBytes((int)(Length - 1));
                Source.Position = position;
                return data;
            }
        }
    }

    internal partial class SubBlockCollection
    {
        /// <summary>
        /// Splits data into sub-blocks of at most 255 bytes.
        /// </summary>
        internal static DataSubBlock[] Split(byte[] data)
        {
            List<DataSubBlock> blocks = new List<DataSubBlock>();
            for (int offset = 0; offset < data.Length; offset += DataSubBlock.MaxDataLength)
            {
                byte[] buffer = new byte[Math.Min(DataSubBlock.MaxDataLength, data.Length - offset)];
                Array.Copy(data, offset, buffer, 0, buffer.Length);
                blocks.Add(new DataSubBlock(buffer));
            }
            return blocks.ToArray();
        }

        /// <summary>
        /// Returns the sub-blocks.
        /// </summary>
        internal DataSubBlock[] GetBlocks()
        {
            return _blocks;
        }

        /// <summary>
        /// Points the collection and its sub-blocks at the source that now holds their data.
        /// </summary>
        internal void SetBlocksSource(Vintasoft.Imaging.Codecs.ImageFiles.ImageFileSource source)
        {
            SetSource(source);
            for (int i = 0; i < _blocks.Length; i++)
                _blocks[i].SetSource(source);
        }

        /// <summary>
        /// Sets the length of the collection: the sub-blocks and the terminator byte.
        /// </summary>
        private void UpdateLength()
        {
            long length = 1;
            for (int i = 0; i < _blocks.Length; i++)
                length += _blocks[i].Length;
            SetLength(length);
        }
    }

    internal partial class ApplicationExtension
    {
        /// <summary>
        /// Gets the number of times the animation is repeated.
        /// </summary>
        internal int NumberOfIterations
        {
            get { return _loopCount; }
        }

        /// <summary>
        /// Creates the application extension that holds the loop count of the animation
        /// (sub-block 1 of the data, as the GIF application extension defines it).
        /// </summary>
        internal static ApplicationExtension Create()
        {
            byte[] data = new byte[_applicationFlags];
            data[0] = 1;
            return new ApplicationExtension(_applicationHeader, _applicationVersion, data);
        }

        /// <summary>
        /// Returns a value indicating whether this extension holds the loop count of the animation.
        /// </summary>
        internal bool IsLoopCountBlock()
        {
            return _applicationIdentifier == _applicationHeader
                && BitUtil.Compare(_authenticationCode, _applicationVersion) == 0
                && _applicationData.Length >= _applicationFlags;
        }
    }

    internal partial class ImageDescriptor
    {
        internal bool HasLocalColorTable
        {
            get { return _hasLocalColorTable; }
        }

        internal ushort ImageLeftPosition
        {
            get { return _left; }
        }

        internal ushort ImageTopPosition
        {
            get { return _top; }
        }

        internal ushort ImageHeight
        {
            get { return _height; }
        }

        /// <summary>
        /// Points the block, its color table and its raster data at the source that now holds them.
        /// </summary>
        internal override void CreateBlock(Vintasoft.Imaging.Codecs.ImageFiles.ImageFileSource source)
        {
            base.CreateBlock(source);
            if (_localColorTable != null)
                _localColorTable.SetSource(source);
            _rasterData.SetBlocksSource(source);
        }

        /// <summary>
        /// Sets the local color table of the image.
        /// </summary>
        internal void SetLocalColorTable(ColorTable colorTable)
        {
            _localColorTable = colorTable;
            _hasLocalColorTable = true;
            _colorCount = colorTable.EntryCount;
            UpdateLength();
        }

        /// <summary>
        /// Returns a value indicating whether the rows of the image are interlaced.
        /// </summary>
        private bool IsInterlaced()
        {
            return _isInterlaced;
        }

        /// <summary>
        /// Sets the length of the parsed block: from the separator to the end of the raster data.
        /// </summary>
        private void SetParsedLength()
        {
            SetLength(Source.Position - Offset);
        }

        /// <summary>
        /// Reads the rows startRow, startRow + step, ... of the image from the decompressed stream.
        /// </summary>
        private void ReadRows(PixelManipulator pixelManipulator, Stream stream, int startRow, int step)
        {
            byte[] row = new byte[ImageWidth];
            for (int y = startRow; y < ImageHeight; y += step)
            {
                if (stream.Read(row, 0, row.Length) < row.Length)
                    return;
                pixelManipulator.WriteRowData(y, row, 0, row.Length);
            }
        }

        /// <summary>
        /// Stores the region of the indexed image as LZW-compressed raster data.
        /// </summary>
        private void StoreImage(VintasoftImage image, int x, int y, int width, int height)
        {
            _left = (ushort)x;
            _top = (ushort)y;
            _width = (ushort)width;
            _height = (ushort)height;
            _isInterlaced = false;

            int bitsPerPixel = image.BitsPerPixel;
            byte[] pixels = new byte[width * height];
            int maxIndex = 0;
            PixelManipulator pixelManipulator = image.OpenPixelManipulator();
            pixelManipulator.LockPixels(new System.Drawing.Rectangle(x, y, width, height), BitmapLockMode.Read);
            try
            {
                int pixelsPerByte = 8 / bitsPerPixel;
                byte[] row = new byte[(width * bitsPerPixel + 7) / 8];
                for (int j = 0; j < height; j++)
                {
                    pixelManipulator.ReadRowData(j, row, 0, row.Length);
                    for (int i = 0; i < width; i++)
                    {
                        int shift = 8 - bitsPerPixel * (i % pixelsPerByte + 1);
                        int index = (row[i / pixelsPerByte] >> shift) & ((1 << bitsPerPixel) - 1);
                        pixels[j * width + i] = (byte)index;
                        if (index > maxIndex)
                            maxIndex = index;
                    }
                }
            }
            finally
            {
                pixelManipulator.UnlockPixels();
                image.ClosePixelManipulator(false);
            }

            // GIF codes start one bit wider than the pixel values, with at least 2 value bits
            _lzwMinimumCodeSize = (byte)Math.Max(2, BitUtil.GetBitCount((uint)maxIndex));
            _rasterData = new SubBlockCollection(CompressLzw(pixels, _lzwMinimumCodeSize));
            UpdateLength();
        }

        /// <summary>
        /// Sets the length of a created block.
        /// </summary>
        private void UpdateLength()
        {
            long length = 1 + ImageDescriptorSize;
            if (_hasLocalColorTable)
                length += _localColorTable.Length;
            length += 1;
            if (_rasterData != null)
                length += _rasterData.Length;
            SetLength(length);
        }

        /// <summary>
        /// Compresses the pixel values with the variable-length LZW code of GIF.
        /// </summary>
        private static byte[] CompressLzw(byte[] pixels, int minCodeSize)
        {
            MemoryStream output = new MemoryStream();
            int clearCode = 1 << minCodeSize;
            int endCode = clearCode + 1;
            int codeSize = minCodeSize + 1;
            int nextCode = endCode + 1;
            Dictionary<int, int> table = new Dictionary<int, int>();
            int bitBuffer = 0;
            int bitCount = 0;

            void WriteCode(int code)
            {
                bitBuffer |= code << bitCount;
                bitCount += codeSize;
                while (bitCount >= 8)
                {
                    output.WriteByte((byte)bitBuffer);
                    bitBuffer >>= 8;
                    bitCount -= 8;
                }
                // the decoder widens its codes one code after the table reaches the limit
                if (nextCode >= (1 << codeSize) && codeSize < 12)
                    codeSize++;
            }

            WriteCode(clearCode);
            if (pixels.Length > 0)
            {
                int prefix = pixels[0];
                for (int i = 1; i < pixels.Length; i++)
                {
                    int key = (prefix << 8) | pixels[i];
                    int code;
                    if (table.TryGetValue(key, out code))
                    {
                        prefix = code;
                        continue;
                    }
                    WriteCode(prefix);
                    if (nextCode < 4096)
                    {
                        table.Add(key, nextCode++);
                    }
                    else
                    {
                        WriteCode(clearCode);
                        table.Clear();
                        nextCode = endCode + 1;
                        codeSize = minCodeSize + 1;
                    }
                    prefix = pixels[i];
                }
                WriteCode(prefix);
            }
            WriteCode(endCode);
            if (bitCount > 0)
                output.WriteByte((byte)bitBuffer);
            return output.ToArray();
        }
    }

    internal partial class LzwDecoder
    {
        /// <summary>
        /// Returns the value with its lowest bitCount bits in reverse order.
        /// </summary>
        private static int ReverseBits(int value, int bitCount)
        {
            int result = 0;
            for (int i = 0; i < bitCount; i++)
            {
                result = (result << 1) | (value & 1);
                value >>= 1;
            }
            return result;
        }

        /// <summary>
        /// Decompresses GIF LZW data (codes least significant bit first) into the stream.
        /// </summary>
        internal void Decompress(byte[] data, int length, Stream output, int minCodeSize)
        {
            _inputBuffer = data;
            _bufferLength = length;
            _readPosition = 0;
            _bitPosition = 0;
            _outputStream = output;
            _outputBuffer = _saveBuffer;
            _clearCode = 1 << minCodeSize;
            _endCode = _clearCode + 1;
            _lastDepthSize = minCodeSize + 1;
            for (int i = 0; i < _clearCode; i++)
            {
                _prefixes[i] = -1;
                _suffixes[i] = i;
            }
            ResetTable();

            int previous = -1;
            while (true)
            {
                int code = ReadCode();
                if (code < 0 || code == _endCode)
                    break;
                if (code == _clearCode)
                {
                    ResetTable();
                    previous = -1;
                    continue;
                }
                if (previous < 0)
                {
                    if (code >= _entryCount)
                        break;
                }
                else if (code < _entryCount)
                {
                    AddEntry(previous, FirstValue(code));
                }
                else if (code == _entryCount)
                {
                    if (!AddEntry(previous, FirstValue(previous)))
                        break;
                }
                else
                {
                    // a code past the table: the data is damaged
                    break;
                }
                _writePosition = 0;
                WriteString(code);
                _savedCount = _writePosition;
                FlushSaveBuffer();
                _lastCode = code;
                previous = code;
            }
        }

        /// <summary>
        /// Empties the string table and returns to the initial code width.
        /// </summary>
        private void ResetTable()
        {
            _entryCount = _clearCode + 2;
            _currentDepth = _lastDepthSize;
            _thresholdIndex = _currentDepth - 3;
        }

        /// <summary>
        /// Returns the first value of the string of the code.
        /// </summary>
        private int FirstValue(int code)
        {
            while (_prefixes[code] >= 0)
                code = _prefixes[code];
            return _suffixes[code];
        }

        /// <summary>
        /// Reads the next code of the current width, or -1 at the end of the data.
        /// </summary>
        private int ReadCode()
        {
            int code = 0;
            int count = 0;
            while (count < _currentDepth)
            {
                if (_readPosition >= _bufferLength)
                    return -1;
                int take = Math.Min(8 - _bitPosition, _currentDepth - count);
                code |= ((_inputBuffer[_readPosition] >> _bitPosition) & _bitMasks[take]) << count;
                count += take;
                _bitPosition += take;
                if (_bitPosition == 8)
                {
                    _bitPosition = 0;
                    _readPosition++;
                }
            }
            return code;
        }
    }
}
