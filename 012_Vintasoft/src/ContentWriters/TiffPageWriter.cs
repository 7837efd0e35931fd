/*
 * Appends one image per call as a new page of a TIFF stream, either encoding raw pixel rows or
 * copying data that is already compressed. Each write first walks the existing directory chain to
 * find the last next-directory pointer, writing a header when the stream is empty. It then points
 * that pointer at the current end of the stream and lays out the directory, its out-of-line values
 * and the pixel data at offsets computed up front. Strip offsets and byte counts are known only
 * after the data is written, so they are patched in afterwards. All reads and writes go through
 * one shared TiffStream, which applies the file's byte order.
 */
using System;
using System.IO;
using System.Reflection;
using BitStreams;
using EncodedStrings;
using Imaging;
using Vintasoft.Twain;
using Vintasoft.Twain.ImageEncoders;

namespace ContentWriters
{
    /// <summary>
    /// Appends image pages to a TIFF stream.
    /// </summary>
    internal class TiffPageWriter
    {

        #region Fields

        /// <summary>
        /// Shared by every write call; holds the caller's stream together with its detected byte
        /// order.
        /// </summary>
        private TiffStream _stream;
        /// <summary>
        /// Computed once for all instances. Its length fixes where the data after the Software
        /// string begins in every page layout, so it must not change between pages.
        /// </summary>
        private static string _softwareName;
        private int _pageNumber;

        #endregion



        #region Constructors

        static TiffPageWriter()
        {
            // The name is a fixed prefix from the string table followed by the executing
            // assembly's version. It is written one byte per char, so each char contributes only
            // its low byte.
            _softwareName = EncodedStringTable.DecodeAt3088Len40() + Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TiffPageWriter"/> class.
        /// </summary>
        /// <param name="stream">The stream to write the TIFF pages to.</param>
        internal TiffPageWriter(Stream stream)
        {
            // With Stream ownership, TiffStream.Finish only flushes, so the caller's stream stays
            // open across pages. Construction throws if the stream is non-empty but has no valid
            // byte-order mark.
            _stream = new TiffStream(StreamOwnership.Stream, stream);
        }

        #endregion



        #region Methods

        /// <summary>
        /// Gets the page number.
        /// </summary>
        internal int GetPageNumber()
        {
            return _pageNumber;
        }

        /// <summary>
        /// Sets the page number.
        /// </summary>
        internal void SetPageNumber(int value)
        {
            _pageNumber = value;
        }

        /// <summary>
        /// Appends an image as a new page of the TIFF stream.
        /// </summary>
        internal void WriteImage(int width, int height, int bitCount, int encoderParameter, float resolutionX, float resolutionY, byte[] palette, byte[] imageData, TwainImageCompression sourceCompression, TiffCompression compression, int jpegQuality)
        {
            uint nextIfdPointerPosition;
            // A stream whose directory chain runs past its end is rejected before anything is
            // written.
            if (!FindLastIfdPointer(out nextIfdPointerPosition))
                throw new ImageEncodingException(EncodedStringTable.DecodeAt5530Len58());
            // Zero means no page exists yet. WriteHeader writes the 8-byte header and returns 4,
            // the position of the first-directory pointer.
            if (nextIfdPointerPosition == 0)
                nextIfdPointerPosition = _stream.WriteHeader();

            // The new directory starts at the current end of the stream, e.g. 8 right after a
            // fresh header. The old last pointer is patched to it first, and then writing resumes
            // at that end.
            uint ifdOffset = _stream.GetLength();
            _stream.SetPosition(nextIfdPointerPosition);
            _stream.WriteUInt(ifdOffset);
            _stream.SetPosition(ifdOffset);

            // Palette images get 2^bitCount entries: 1 bit gives 2, 4 bits give 16 and 8 bits give
            // 256.
            uint bitsPerPixel = (uint)bitCount;
            int paletteSize = 0;
            if (bitCount <= 8)
                paletteSize = 1 << bitCount;

            // The defaults describe a palette image: one sample, photometric 3 (palette color) and
            // an inline BitsPerSample value.
            uint samplesPerPixel = 1;
            uint bitsPerSampleCount = 1;
            uint bitsPerSampleValue = bitsPerPixel;
            ushort bitsPerSample = 1;
            uint photometric = 3;
            uint compressionCode = 0;
            bool hasColorMap = true;

            // Deeper images are direct color with photometric 2 (RGB). BitsPerSample becomes an
            // array whenever there is more than one sample.
            if (bitsPerPixel > 8)
            {
                hasColorMap = false;
                bitsPerSampleValue = 0;
                switch (bitsPerPixel)
                {
                    case 16:
                        samplesPerPixel = 1;
                        bitsPerSample = 16;
                        bitsPerSampleValue = 16;
                        break;

                    case 48:
                        samplesPerPixel = 3;
                        bitsPerSample = 16;
                        break;

                    default:
                        // For other depths there are 8 bits per sample, so 24 bits give 3 samples
                        // and 32 bits give 4.
                        samplesPerPixel = bitsPerPixel >> 3;
                        bitsPerSample = 8;
                        break;
                }
                bitsPerSampleCount = samplesPerPixel;
                photometric = 2;
            }

            // After this call the compression is never Auto, and Group 4 remains only for 1-bit
            // images.
            CorrectCompression(bitsPerPixel, palette, ref compression);
            if (compression == TiffCompression.CCITGroup4)
            {
                // Group 4 pages are bilevel with photometric 0 (WhiteIsZero) and carry no color
                // map.
                photometric = 0;
                hasColorMap = false;
            }
            else if (compression == TiffCompression.JPEG)
            {
                // JPEG pages default to three 8-bit samples with photometric 6 (YCbCr). The
                // BitsPerSample array offset is filled in below.
                hasColorMap = false;
                samplesPerPixel = 3;
                bitsPerSampleCount = samplesPerPixel;
                bitsPerSampleValue = 0;
                bitsPerSample = 8;
                photometric = 6;

                bool isGrayscale = false;
                // Data that is 8-bit and already JPEG from the source, or an image with a
                // gray-ramp palette, is tagged as one-sample BlackIsZero instead.
                if (bitsPerPixel == 8 && sourceCompression == TwainImageCompression.Jpeg)
                    isGrayscale = true;
                if (IsGrayscalePalette((int)bitsPerPixel, palette))
                    isGrayscale = true;
                if (isGrayscale)
                {
                    samplesPerPixel = 1;
                    bitsPerSampleValue = 8;
                    bitsPerSampleCount = 1;
                    photometric = 1;
                }
            }

            // This is the packed byte count of one row without padding. For example, width 100 at
            // 1 bit gives 100>>3 = 12, plus 1 for the 4 leftover pixels, so 13. Width 101 at 4
            // bits gives 51. At 8 bits the count stays equal to the width.
            int rowByteCount = width;
            switch (bitsPerPixel)
            {
                case 1:
                    rowByteCount >>= 3;
                    if (width % 8 != 0)
                        rowByteCount++;
                    break;

                case 4:
                    rowByteCount >>= 1;
                    if (width % 2 != 0)
                        rowByteCount++;
                    break;

                case 16:
                    rowByteCount <<= 1;
                    break;

                case 24:
                    rowByteCount *= 3;
                    break;

                case 32:
                    rowByteCount <<= 2;
                    break;

                case 48:
                    rowByteCount *= 6;
                    break;
            }
            // Source rows lie stride bytes apart. Only the first rowByteCount bytes of each row
            // are copied out.
            int stride = AcquiredImage.GetStride(width, bitCount);

            int stripCount;
            int rowsPerStrip;
            // Only LZW and ZIP are split into several strips. All other compressions produce one
            // strip spanning the whole height.
            GetStripInfo(compression, rowByteCount, height, ref compressionCode, out stripCount, out rowsPerStrip);

            // WriteTags writes 16 entries. ColorMap adds a 17th entry.
            ushort tagCount = 16;
            if (hasColorMap)
                tagCount++;

            // The out-of-line block follows the 2-byte entry count, 12 bytes per entry and the
            // 4-byte next pointer. For example, 17 tags at ifdOffset 8 put XResolution at 218,
            // YResolution at 226 and Software at 234.
            uint xResolutionOffset = (uint)(ifdOffset + 2u + tagCount * 12 + 4L);
            uint yResolutionOffset = xResolutionOffset + 8u;
            uint softwareOffset = yResolutionOffset + 8u;
            // The +1 reserves room for the terminating NUL of the ASCII Software value.
            uint dataOffset = (uint)(softwareOffset + _softwareName.Length + 1L);
            if (bitsPerSampleCount != 1)
            {
                // With several samples, the BitsPerSample entry holds the offset of an array of
                // 16-bit values, one per sample, placed right after the Software string.
                bitsPerSampleValue = dataOffset;
                dataOffset += bitsPerSampleCount * 2u;
            }

            uint imageDataOffset = dataOffset;
            if (hasColorMap)
                imageDataOffset = (uint)(imageDataOffset + paletteSize * 6);

            uint stripByteCountPosition = 0;
            ushort stripCountValue = (ushort)stripCount;
            uint stripOffsetsValue = imageDataOffset;
            uint stripByteCountsValue = 0;
            uint[] stripOffsets = null;
            uint[] stripByteCounts = null;
            if (stripCount != 1)
            {
                // With several strips, the StripOffsets array comes first and the StripByteCounts
                // array follows it, 4 bytes per strip each. The pixel data shifts past both
                // arrays.
                stripByteCountsValue = (uint)(stripOffsetsValue + stripCount * 4);
                stripOffsets = new uint[stripCount];
                stripByteCounts = new uint[stripCount];
                imageDataOffset += (uint)(stripCount * 2 * 4);
            }

            // Resolution is stored as a rational over 1000, truncated, so 300.5 becomes
            // 300500/1000.
            uint xResolution = (uint)(resolutionX * 1000f);
            uint yResolution = (uint)(resolutionY * 1000f);

            _stream.WriteUShort(tagCount);
            TiffIfdWriter ifdWriter = new TiffIfdWriter(_stream);
            // On return, stripByteCountPosition holds the position of the StripByteCounts entry's
            // value, which is patched later for single-strip pages.
            WriteTags(ifdWriter, width, height, bitsPerSampleCount, stripCountValue, bitsPerSampleValue, compressionCode, photometric, ref stripByteCountPosition, stripByteCountsValue, stripOffsetsValue, (uint)rowsPerStrip, samplesPerPixel, xResolutionOffset, yResolutionOffset, softwareOffset);
            // ColorMap is tag 320, higher than every tag WriteTags writes, so appending it here
            // keeps the entries in ascending tag order.
            if (hasColorMap)
                ifdWriter.WriteEntry(TiffTag.ColorMap, TiffFieldType.Short, (uint)(paletteSize * 3), dataOffset);
            // A zero next pointer makes this page the end of the directory chain.
            _stream.WriteUInt(0);

            _stream.WriteUInt(xResolution);
            _stream.WriteUInt(1000);
            _stream.WriteUInt(yResolution);
            _stream.WriteUInt(1000);
            for (int i = 0; i < _softwareName.Length; i++)
                _stream.GetWriter().Write((byte)_softwareName[i]);
            _stream.GetWriter().Write((byte)0);

            // These writes must follow the order of the offsets computed above: resolutions,
            // Software string, BitsPerSample array, then color map.
            if (bitsPerSampleCount != 1)
            {
                for (int i = 0; i < bitsPerSampleCount; i++)
                    _stream.WriteUShort(bitsPerSample);
            }
            if (hasColorMap)
                WriteColorMap(paletteSize, palette);

            // This skips over the strip arrays, which are filled in by WriteStripInfo once the
            // data is written.
            _stream.SetPosition(imageDataOffset);
            // Returns null for Group 4 and JPEG; those branches write to the stream directly and
            // do not use it.
            ContentWriter contentWriter = CreateContentWriter(compression);
            int sourceOffset = 0;
            int bufferOffset = 0;
            byte[] buffer;
            switch (compression)
            {
                // Uncompressed rows are handed to the writer one at a time.
                case TiffCompression.None:
                    buffer = new byte[rowByteCount];
                    for (int row = 0; row < height; row++)
                    {
                        Array.Copy(imageData, sourceOffset, buffer, 0, rowByteCount);
                        sourceOffset += stride;
                        contentWriter.Write(buffer);
                    }
                    break;

                case TiffCompression.LZW:
                case TiffCompression.ZIP:
                    // Each strip is compressed on its own through a single Write call. Its start
                    // position and its written length are recorded for the strip arrays.
                    if (stripCount != 1)
                    {
                        int stripRowCount = rowsPerStrip;
                        int stripFirstRow = 0;
                        int stripIndex = 0;
                        while (stripFirstRow < height)
                        {
                            // Clips the last strip. For example, with 10 rows per strip and height
                            // 25, the strips get 10, 10 and 5 rows.
                            if (stripFirstRow + stripRowCount > height)
                                stripRowCount = height - stripFirstRow;
                            buffer = new byte[rowByteCount * stripRowCount];
                            stripOffsets[stripIndex] = _stream.GetPosition();
                            bufferOffset = 0;
                            for (int row = 0; row < stripRowCount; row++)
                            {
                                Array.Copy(imageData, sourceOffset, buffer, bufferOffset, rowByteCount);
                                sourceOffset += stride;
                                bufferOffset += rowByteCount;
                            }
                            int stripStart = (int)_stream.GetPosition();
                            contentWriter.Write(buffer);
                            // The byte count is the growth of the stream position across this
                            // strip's Write call.
                            stripByteCounts[stripIndex] = (uint)(_stream.GetPosition() - stripStart);
                            stripFirstRow += stripRowCount;
                            stripIndex++;
                        }
                    }
                    else
                    {
                        // A single strip collects every row into one buffer, which is compressed
                        // in one call.
                        buffer = new byte[rowByteCount * height];
                        for (int row = 0; row < height; row++)
                        {
                            Array.Copy(imageData, sourceOffset, buffer, bufferOffset, rowByteCount);
                            sourceOffset += stride;
                            bufferOffset += rowByteCount;
                        }
                        contentWriter.Write(buffer);
                    }
                    break;

                case TiffCompression.CCITGroup4:
                    // Group 4 data received from the source is copied as is. Other 1-bit data is
                    // encoded by Group4Encoder straight into the stream.
                    if (sourceCompression != TwainImageCompression.Group4)
                    {
                        Group4Encoder group4Encoder = new Group4Encoder();
                        group4Encoder.Encode(width, height, (int)bitsPerPixel, palette, imageData, _stream.GetStream());
                    }
                    else
                    {
                        _stream.GetStream().Write(imageData, 0, imageData.Length);
                    }
                    break;

                case TiffCompression.JPEG:
                    // JPEG data received from the source is copied as is. Other data is encoded by
                    // JpegTiffEncoder, which also receives the resolution values.
                    if (sourceCompression != TwainImageCompression.Jpeg)
                    {
                        JpegTiffEncoder jpegEncoder = new JpegTiffEncoder(jpegQuality, JpegColorSpace.Auto);
                        jpegEncoder.Encode(width, height, (int)bitsPerPixel, encoderParameter, xResolution, yResolution, palette, imageData, _stream.GetStream());
                    }
                    else
                    {
                        _stream.GetStream().Write(imageData, 0, imageData.Length);
                    }
                    break;
            }

            // Multiple strips exist exactly when rowsPerStrip is less than the height. This
            // matches the stripCount decided by GetStripInfo.
            WriteStripInfo(height, rowsPerStrip != height, imageDataOffset, stripByteCountPosition, stripOffsetsValue, stripByteCountsValue, stripOffsets, stripByteCounts);
            // FinalizeStream leaves the position at the pointer to this page. If the stream grew
            // past the 32-bit offset range, it zeroes that pointer and truncates the stream back
            // to ifdOffset.
            _stream.FinalizeStream(nextIfdPointerPosition, ifdOffset);
            // Reads back the pointer at that position. Zero means the page was undone by
            // FinalizeStream.
            if (_stream.ReadUInt() == 0)
                throw new ImageEncodingException(EncodedStringTable.DecodeAt13388Len74());
            _stream.Finish();
        }

        /// <summary>
        /// Appends already compressed image data as a new page of the TIFF stream.
        /// </summary>
        internal void WritePrecompressedImage(ImageInfo imageInfo, byte[] imageData)
        {
            uint nextIfdPointerPosition;
            // Follows the same append sequence as WriteImage, but with a fixed layout of 16 tags,
            // no color map, one strip and no BitsPerSample array.
            if (!FindLastIfdPointer(out nextIfdPointerPosition))
                throw new ImageEncodingException(EncodedStringTable.DecodeAt5530Len58());
            if (nextIfdPointerPosition == 0)
                nextIfdPointerPosition = _stream.WriteHeader();

            uint ifdOffset = _stream.GetLength();
            _stream.SetPosition(nextIfdPointerPosition);
            _stream.WriteUInt(ifdOffset);
            _stream.SetPosition(ifdOffset);

            ushort tagCount = 16;
            int width = imageInfo.Width;
            int height = imageInfo.Height;
            uint xResolutionOffset = (uint)(ifdOffset + 2u + tagCount * 12 + 4L);
            uint yResolutionOffset = xResolutionOffset + 8u;
            uint softwareOffset = yResolutionOffset + 8u;
            uint imageDataOffset = (uint)(softwareOffset + _softwareName.Length + 1L);

            uint compressionCode = 0;
            // These are the TIFF codes for CCITT modified Huffman (2), T.4 (3) and T.6 (4). Any
            // other source compression leaves the code at 0.
            switch (imageInfo.Compression)
            {
                case TwainImageCompression.Group31D:
                    compressionCode = 2;
                    break;

                case TwainImageCompression.Group31DEol:
                case TwainImageCompression.Group32D:
                    compressionCode = 3;
                    break;

                case TwainImageCompression.Group4:
                    compressionCode = 4;
                    break;
            }

            uint stripByteCountPosition = 0;
            uint stripOffsetsValue = imageDataOffset;
            uint xResolution = (uint)(imageInfo.Resolution.Horizontal * 1000f);
            uint yResolution = (uint)(imageInfo.Resolution.Vertical * 1000f);

            _stream.WriteUShort(tagCount);
            TiffIfdWriter ifdWriter = new TiffIfdWriter(_stream);
            // The page is always tagged as one 1-bit sample with photometric 0, stored as a single
            // strip of the full height.
            WriteTags(ifdWriter, width, height, 1, 1, 1, compressionCode, 0, ref stripByteCountPosition, 0, stripOffsetsValue, (uint)height, 1, xResolutionOffset, yResolutionOffset, softwareOffset);
            _stream.WriteUInt(0);

            _stream.WriteUInt(xResolution);
            _stream.WriteUInt(1000);
            _stream.WriteUInt(yResolution);
            _stream.WriteUInt(1000);
            for (int i = 0; i < _softwareName.Length; i++)
                _stream.GetWriter().Write((byte)_softwareName[i]);
            _stream.GetWriter().Write((byte)0);

            // The data begins right after the NUL of the Software string and is written unchanged.
            _stream.SetPosition(imageDataOffset);
            _stream.GetStream().Write(imageData, 0, imageData.Length);

            // The strip byte count entry is patched with the number of bytes just written.
            WriteStripInfo(height, false, imageDataOffset, stripByteCountPosition, stripOffsetsValue, 0, null, null);
            _stream.FinalizeStream(nextIfdPointerPosition, ifdOffset);
            if (_stream.ReadUInt() == 0)
                throw new ImageEncodingException(EncodedStringTable.DecodeAt13388Len74());
            _stream.Finish();
        }

        /// <summary>
        /// Finds the position of the "next IFD" pointer of the last image file directory.
        /// </summary>
        /// <param name="nextIfdPointerPosition">The found position, or 0 if the stream holds no directory.</param>
        /// <returns><b>true</b> if the directory chain is valid; otherwise, <b>false</b>.</returns>
        private bool FindLastIfdPointer(out uint nextIfdPointerPosition)
        {
            // An empty stream has no chain. It reports success with position 0 so that the caller
            // writes a header. A header whose first pointer is 0 also yields 0.
            nextIfdPointerPosition = 0;
            if (_stream.GetLength() == 0)
                return true;

            uint length = _stream.GetLength();
            _stream.SetPosition(4);
            uint ifdOffset = _stream.ReadUInt();
            while (ifdOffset != 0)
            {
                // Each directory must have room for at least its 2-byte count and one 12-byte
                // entry within the stream.
                if (ifdOffset + 2u + 12u > length)
                    return false;
                _stream.SetPosition(ifdOffset);
                ushort entryCount = _stream.ReadUShort();
                // The whole directory, including its 4-byte next pointer, must also lie within the
                // stream.
                if (ifdOffset + entryCount * 12 + 4L > length)
                    return false;
                _stream.SetPosition(_stream.GetPosition() + entryCount * 12u);
                // Records the position of this directory's next pointer. When the loop ends, this
                // is the pointer of the last directory, which holds 0.
                nextIfdPointerPosition = _stream.GetPosition();
                ifdOffset = _stream.ReadUInt();
            }
            return true;
        }

        /// <summary>
        /// Creates a writer of image content for the specified compression.
        /// </summary>
        private ContentWriter CreateContentWriter(TiffCompression compression)
        {
            // Each compression gets a writer on the raw stream: None to RawWriter, LZW to
            // EncodedWriter and ZIP to CompressedWriter.
            switch (compression)
            {
                case TiffCompression.None:
                    return new RawWriter(_stream.GetStream());

                case TiffCompression.LZW:
                    return new EncodedWriter(_stream.GetStream());

                case TiffCompression.ZIP:
                    return new CompressedWriter(_stream.GetStream());

                default:
                    return null;
            }
        }

        /// <summary>
        /// Writes the color map of the image.
        /// </summary>
        private void WriteColorMap(int paletteSize, byte[] palette)
        {
            // A missing palette, or one that is not exactly 4 bytes per entry, results in nothing
            // being written here.
            if (palette == null)
                return;
            if (paletteSize * 4 != palette.Length)
                return;

            // Writes three planes, taken from bytes 0, 1 and 2 of each 4-byte palette entry. Each
            // byte is written twice to form a 16-bit value v*257, e.g. 0x80 becomes 0x8080.
            // Because both bytes are equal, the value is the same in either byte order.
            for (int i = 0, offset = 0; i < paletteSize; i++, offset += 4)
            {
                _stream.GetWriter().Write(palette[offset]);
                _stream.GetWriter().Write(palette[offset]);
            }
            for (int i = 0, offset = 1; i < paletteSize; i++, offset += 4)
            {
                _stream.GetWriter().Write(palette[offset]);
                _stream.GetWriter().Write(palette[offset]);
            }
            for (int i = 0, offset = 2; i < paletteSize; i++, offset += 4)
            {
                _stream.GetWriter().Write(palette[offset]);
                _stream.GetWriter().Write(palette[offset]);
            }
        }

        /// <summary>
        /// Writes the strip offsets and strip byte counts of the image.
        /// </summary>
        private void WriteStripInfo(int height, bool hasMultipleStrips, uint imageDataOffset, uint stripByteCountPosition, uint stripOffsetsPosition, uint stripByteCountsPosition, uint[] stripOffsets, uint[] stripByteCounts)
        {
            if (!hasMultipleStrips)
            {
                // For one strip, the data length is the distance from the data start to the
                // current position. It is stored in the StripByteCounts entry's value.
                uint imageDataLength = _stream.GetPosition() - imageDataOffset;
                _stream.SetPosition(stripByteCountPosition);
                _stream.WriteUInt(imageDataLength);
                return;
            }

            // For several strips, both arrays are written at the offsets reserved for them, one
            // 32-bit value per strip.
            _stream.SetPosition(stripOffsetsPosition);
            for (int i = 0; i < stripOffsets.Length; i++)
                _stream.WriteUInt(stripOffsets[i]);
            _stream.SetPosition(stripByteCountsPosition);
            for (int i = 0; i < stripOffsets.Length; i++)
                _stream.WriteUInt(stripByteCounts[i]);
        }

        /// <summary>
        /// Gets the compression code and the strip layout of the image.
        /// </summary>
        private static void GetStripInfo(TiffCompression compression, int rowByteCount, int height, ref uint compressionCode, out int stripCount, out int rowsPerStrip)
        {
            // The compression code is left unchanged for any compression not listed below.
            stripCount = 1;
            rowsPerStrip = height;
            switch (compression)
            {
                case TiffCompression.None:
                    compressionCode = 1;
                    break;

                case TiffCompression.CCITGroup4:
                    compressionCode = 4;
                    break;

                case TiffCompression.JPEG:
                    compressionCode = 7;
                    break;

                case TiffCompression.LZW:
                    compressionCode = 5;
                    break;

                case TiffCompression.ZIP:
                    compressionCode = 8;
                    break;
            }

            // LZW and ZIP strips aim for about 32768 uncompressed bytes. For example, rows of 3000
            // bytes give 10 rows per strip. Rows longer than 32768 bytes still get one row per
            // strip.
            if (compression == TiffCompression.LZW || compression == TiffCompression.ZIP)
            {
                rowsPerStrip = 32768 / rowByteCount;
                if (rowsPerStrip < 1)
                    rowsPerStrip = 1;
            }
            // Clamps to the image height, so small images end up with a single strip.
            if (rowsPerStrip >= height)
                rowsPerStrip = height;
            if (rowsPerStrip != height)
            {
                // The strip count is height divided by rows per strip, rounded up. For example,
                // height 25 with 10 rows per strip gives 3 strips.
                stripCount = height / rowsPerStrip;
                if (height % rowsPerStrip != 0)
                    stripCount++;
            }
        }

        /// <summary>
        /// Replaces a compression that does not suit the image with a suitable one.
        /// </summary>
        private static void CorrectCompression(uint bitsPerPixel, byte[] palette, ref TiffCompression compression)
        {
            // Group 4 applies only to 1-bit images. For other depths the request falls back to
            // automatic selection.
            if (bitsPerPixel != 1 && compression == TiffCompression.CCITGroup4)
                compression = TiffCompression.Auto;

            if (compression == TiffCompression.Auto)
            {
                // Automatic selection picks LZW. The exception is a 1-bit image with a
                // black-then-white palette, which gets Group 4.
                compression = TiffCompression.LZW;
                if (bitsPerPixel == 1 && IsGrayscalePalette((int)bitsPerPixel, palette))
                    compression = TiffCompression.CCITGroup4;
            }
        }

        /// <summary>
        /// Writes the tags of the image file directory.
        /// </summary>
        private void WriteTags(TiffIfdWriter ifdWriter, int width, int height, uint bitsPerSampleCount, ushort stripCount, uint bitsPerSampleValue, uint compressionCode, uint photometric, ref uint stripByteCountPosition, uint stripByteCountsValue, uint stripOffsetsValue, uint rowsPerStrip, uint samplesPerPixel, uint xResolutionOffset, uint yResolutionOffset, uint softwareOffset)
        {
            // The entries are written in ascending tag number, from NewSubfileType (254) to
            // Software (305).
            ifdWriter.WriteEntry(TiffTag.NewSubfile, TiffFieldType.Long, 1, 0);
            ifdWriter.WriteEntry(TiffTag.ImageWidth, TiffFieldType.Short, 1, (uint)width);
            ifdWriter.WriteEntry(TiffTag.ImageLength, TiffFieldType.Short, 1, (uint)height);
            ifdWriter.WriteEntry(TiffTag.BitsPerSample, TiffFieldType.Short, bitsPerSampleCount, bitsPerSampleValue);
            ifdWriter.WriteEntry(TiffTag.Compression, TiffFieldType.Short, 1, compressionCode);
            ifdWriter.WriteEntry(TiffTag.PhotometricInterpretation, TiffFieldType.Short, 1, photometric);
            ifdWriter.WriteEntry(TiffTag.StripOffsets, TiffFieldType.Long, stripCount, stripOffsetsValue);
            ifdWriter.WriteEntry(TiffTag.Orientation, TiffFieldType.Short, 1, 1);
            ifdWriter.WriteEntry(TiffTag.SamplesPerPixel, TiffFieldType.Short, 1, samplesPerPixel);
            ifdWriter.WriteEntry(TiffTag.RowsPerStrip, TiffFieldType.Long, 1, rowsPerStrip);
            ifdWriter.WriteEntry(TiffTag.StripByteCounts, TiffFieldType.Long, stripCount, stripByteCountsValue);
            // Points at the last four bytes of the StripByteCounts entry just written. For
            // single-strip pages, WriteStripInfo patches the byte count there.
            stripByteCountPosition = _stream.GetPosition() - 4u;
            ifdWriter.WriteEntry(TiffTag.XResolution, TiffFieldType.Rational, 1, xResolutionOffset);
            ifdWriter.WriteEntry(TiffTag.YResolution, TiffFieldType.Rational, 1, yResolutionOffset);
            ifdWriter.WriteEntry(TiffTag.PlanarConfiguration, TiffFieldType.Short, 1, 1);
            // ResolutionUnit 2 means the resolution is given per inch.
            ifdWriter.WriteEntry(TiffTag.ResolutionUnit, TiffFieldType.Short, 1, 2);
            ifdWriter.WriteEntry(TiffTag.Software, TiffFieldType.Ascii, (uint)(_softwareName.Length + 1), softwareOffset);
        }

        /// <summary>
        /// Determines whether the palette is a grayscale ramp.
        /// </summary>
        private static bool IsGrayscalePalette(int bitsPerPixel, byte[] palette)
        {
            // A depth of 16 bits is always treated as grayscale.
            if (bitsPerPixel == 16)
                return true;

            if (palette != null)
            {
                // Only palettes of 2, 16 or 256 four-byte entries are examined. All other lengths,
                // and a null palette, give false.
                if (palette.Length == 8 || palette.Length == 64 || palette.Length == 1024)
                {
                    // The expected gray level rises by step per entry, and all three color bytes
                    // of each entry must equal it. For example, 8 bytes give step 255, so the
                    // entries must be 0 then 255. 1024 bytes give step 1, so the entries must be 0
                    // through 255.
                    int step = 256 / (palette.Length >> 3) - 1;
                    int level = 0;
                    for (int i = 0; i < palette.Length; i += 4)
                    {
                        if (palette[i] != level || palette[i + 1] != level || palette[i + 2] != level)
                            return false;
                        level += step;
                    }
                    return true;
                }
            }
            return false;
        }

        #endregion

    }
}
