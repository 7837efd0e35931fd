/*
 * Converts one MCU's worth of image pixels into per-component double sample blocks, next to the
 * JpegInverseDct engine that the constructor builds from the quantization tables.
 * DetectReferenceComponents picks the components with the largest sampling factors from mcuBlocks
 * and fixes mcuWidth and mcuHeight; it must run before the readers, which use those references to
 * turn an MCU index into a pixel position. Each reader converts or palette-maps every pixel and
 * writes or accumulates it into firstBlock through fourthBlock, guided by the shift and divisor
 * fields. Any part of the MCU past the right or bottom image edge is filled by repeating the last
 * pixel or row read, and subclasses supply DecodeMcu, which takes coefficients per component and
 * MCU index.
 */
using System;
using Vintasoft.Imaging;
using Vintasoft.Imaging.Codecs.ImageFiles.Jpeg;
using Vintasoft.Imaging.ColorManagement;
using Vintasoft.Imaging.ImageColors;

namespace ColorConversion
{
    /// <summary>
    /// Prepares component sample blocks of an MCU from the pixels of an image.
    /// </summary>
    internal abstract partial class JpegMcuDecoderBase
    {
        #region Fields

        /// <summary>
        /// Components of one MCU; DetectReferenceComponents reads element 0 as the starting choice
        /// and then walks all of them.
        /// </summary>
        internal ComponentList mcuBlocks;

        /// <summary>
        /// Set by DetectReferenceComponents to the component with the largest HorizontalSampling;
        /// its BlockWidth becomes mcuWidth, and the readers divide the MCU index by its
        /// BlocksPerLine to get the MCU row.
        /// </summary>
        internal JpegComponentInfo verticalRefComponent;

        /// <summary>
        /// Set to the component with the largest VerticalSampling; its BlockHeight becomes
        /// mcuHeight, and the MCU index modulo its BlocksPerLine gives the MCU column.
        /// </summary>
        internal JpegComponentInfo horizontalRefComponent;

        internal int[] componentIndices;

        internal JpegInverseDct idctEngine;

        private JpegComponentInfo firstComponent;

        private JpegComponentInfo secondComponent;

        private JpegComponentInfo thirdComponent;

        private JpegComponentInfo fourthComponent;

        /// <summary>
        /// Sample blocks filled by the readers. ReadSubsampledBgrBlock and the ReadIndexed readers
        /// replace them with new zeroed arrays; the other readers write into the arrays already
        /// here, and ReadPartialFourComponentBlock adds to them, so it needs them zeroed
        /// beforehand.
        /// </summary>
        private double[] firstBlock;

        private double[] secondBlock;

        private double[] thirdBlock;

        private double[] fourthBlock;

        /// <summary>
        /// Image size in pixels; each reader compares the MCU's left and top against it to choose
        /// the full path or the edge-padding path.
        /// </summary>
        private int imageWidth;

        private int imageHeight;

        /// <summary>
        /// Distance in bytes from one pixel row to the next; each reader adds stride minus the
        /// bytes it consumed in the row, which lands on the same column one row down.
        /// </summary>
        private int stride;

        private int mcuWidth;

        private int mcuHeight;

        /// <summary>
        /// Pixel depth for the gray and palette readers: the MCU's first byte is left *
        /// bitsPerPixel / 8, and ReadGrayIndexedBlock branches on it.
        /// </summary>
        private int bitsPerPixel;

        /// <summary>
        /// Step between pixels for the BGR and four-component readers; the BGR readers use the
        /// first three bytes of each step and the four-component readers the first four.
        /// </summary>
        private int bytesPerPixel;

        private bool isPrepared;

        private bool isCanceled;

        private ColorSpaceType colorSpace;

        private JpegColorSpace jpegColorSpace;

        private bool convertColors;

        private EventHandler<ProgressEventArgs> progressHandler;

        private DecodeOptions decodeOptions;

        /// <summary>
        /// Per component, a column shifted right by the horizontal shift and a row shifted right by
        /// the vertical shift pick the block entry a pixel adds to, and the pixel value is divided
        /// by the divisor first. With shifts of 1 and a divisor of 4, the four pixels of a 2x2
        /// group each add a quarter, so the entry ends up as their mean; shifts of 0 and a divisor
        /// of 1 copy pixels one to one.
        /// </summary>
        private byte firstHorizontalShift;

        private byte firstVerticalShift;

        private byte firstDivisor;

        private byte secondHorizontalShift;

        private byte secondVerticalShift;

        private byte secondDivisor;

        private byte thirdHorizontalShift;

        private byte thirdVerticalShift;

        private byte thirdDivisor;

        private byte fourthHorizontalShift;

        private byte fourthVerticalShift;

        private byte fourthDivisor;

        /// <summary>
        /// Per-index component values for the palette readers; ReadIndexed readers divide each
        /// entry by the matching divisor before adding it, while ReadGrayIndexedBlock writes
        /// firstPalette entries as they are, without the 128 offset it subtracts for 16-bit gray.
        /// </summary>
        private double[] firstPalette;

        private double[] secondPalette;

        private double[] thirdPalette;

        private bool usePalette;

        #endregion



        #region Constructors

        /// <summary>
        /// None of the size, component, shift, divisor or palette fields is set here, so they must
        /// be filled before DetectReferenceComponents or any reader runs; quantizationTables goes
        /// straight to the JpegInverseDct constructor, which reads its tables.
        /// </summary>
        internal JpegMcuDecoderBase(
            ColorSpaceType colorSpace,
            JpegColorSpace jpegColorSpace,
            bool convertColors,
            QuantizationTableSet quantizationTables,
            EventHandler<ProgressEventArgs> progressHandler,
            DecodeOptions decodeOptions)
        {
            this.colorSpace = colorSpace;
            this.jpegColorSpace = jpegColorSpace;
            this.convertColors = convertColors;
            this.progressHandler = progressHandler;
            this.decodeOptions = decodeOptions;
            idctEngine = new JpegInverseDct(quantizationTables);
        }

        #endregion



        #region Methods

        /// <summary>
        /// Processes the coefficients of an MCU block of the specified component.
        /// </summary>
        internal abstract void DecodeMcu(JpegComponentInfo component, int mcuIndex, int[] coefficients);

        /// <summary>
        /// Finds the components with the largest sampling factors and the MCU size.
        /// </summary>
        private void DetectReferenceComponents()
        {
            // Both references start at element 0 and change only on a strictly larger sampling
            // factor, so ties keep the earlier component. Example: with sampling 2x2, 1x1, 1x1
            // both references stay on the first component, and if its BlockWidth and BlockHeight
            // are 16 the MCU is 16x16. horizontalRefComponent follows VerticalSampling and
            // verticalRefComponent follows HorizontalSampling.
            horizontalRefComponent = mcuBlocks[0];
            verticalRefComponent = mcuBlocks[0];
            foreach (JpegComponentInfo component in mcuBlocks)
            {
                if (component.VerticalSampling > horizontalRefComponent.VerticalSampling)
                    horizontalRefComponent = component;
                if (component.HorizontalSampling > verticalRefComponent.HorizontalSampling)
                    verticalRefComponent = component;
            }
            mcuWidth = verticalRefComponent.BlockWidth;
            mcuHeight = horizontalRefComponent.BlockHeight;
        }

        /// <summary>
        /// Converts a 16x16 BGR region to a luminance block and two 2x2 subsampled chrominance blocks.
        /// </summary>
        private void ReadSubsampledBgrBlock(int mcuIndex, byte[] pixels)
        {
            // Fresh zeroed arrays are required because the chroma entries below are accumulated
            // with +=: 256 values for the 16x16 luma block and 64 for each 8x8 chroma block.
            firstBlock = new double[256];
            secondBlock = new double[64];
            thirdBlock = new double[64];
            // % binds before <<, so left = (mcuIndex % BlocksPerLine) * 16 and top = (mcuIndex /
            // BlocksPerLine) * 16; if both BlocksPerLine are 5, index 7 gives left 32 and top 16.
            // The start offset has no term for top, so reading begins at the first row of pixels.
            int left = mcuIndex % horizontalRefComponent.BlocksPerLine << 4;
            int top = mcuIndex / verticalRefComponent.BlocksPerLine << 4;
            int offset = left * bytesPerPixel;
            // Only an MCU lying wholly inside the image takes this loop; any other passes the
            // clipped width and height, each at most 16, to ReadPartialSubsampledBgrBlock from the
            // same offset.
            if (left + 16 <= imageWidth && top + 16 <= imageHeight)
            {
                for (int row = 0; row < 16; row++)
                {
                    int lumaRow = row << 4;
                    // Luma rows are 16 entries wide; the chroma row start is (row / 2) * 8, so
                    // source rows 4 and 5 both go to chroma index 16, and columns 6 and 7 both go
                    // to entry 3 of that row.
                    int chromaRow = row >> 1 << 3;
                    for (int column = 0; column < 16; column++)
                    {
                        // Bytes are blue, green, red in that order, and luma is centered by
                        // subtracting 128. The chroma weights are a quarter of those in
                        // ReadPartialBgrBlock (-0.1687 / 4 = -0.042175, 0.5 / 4 = 0.125), so the
                        // four pixels of each 2x2 group sum to their average.
                        byte blue = pixels[offset];
                        byte green = pixels[offset + 1];
                        byte red = pixels[offset + 2];
                        firstBlock[lumaRow + column] = 0.299 * red + 0.587 * green + 0.114 * blue - 128d;
                        secondBlock[chromaRow + (column >> 1)] += -0.042175 * red - 0.082825 * green + 0.125 * blue;
                        thirdBlock[chromaRow + (column >> 1)] += 0.125 * red - 0.104675 * green - 0.020325 * blue;
                        offset += bytesPerPixel;
                    }
                    offset += stride - 16 * bytesPerPixel;
                }
                return;
            }
            ReadPartialSubsampledBgrBlock(pixels, offset, Math.Min(16, imageWidth - left), Math.Min(16, imageHeight - top));
        }

        /// <summary>
        /// Converts a partial 8x8 BGR region to YCbCr blocks and pads them with the edge values.
        /// </summary>
        private void ReadPartialBgrBlock(byte[] pixels, int offset, int width, int height)
        {
            // These hold the last pixel read, so after a row they give the padding for columns
            // width through 7. With width 0 the padding reuses the previous row's last pixel, or
            // 0, 0, 0 (luma -128) on the first row. Entries are assigned rather than added, so the
            // existing blocks need no clearing but must have at least 64 entries.
            byte blue = 0;
            byte green = 0;
            byte red = 0;
            double luma, blueDifference, redDifference;
            for (int row = 0; row < height; row++)
            {
                int rowStart = row * 8;
                for (int column = 0; column < width; column++)
                {
                    blue = pixels[offset];
                    green = pixels[offset + 1];
                    red = pixels[offset + 2];
                    firstBlock[rowStart + column] = 0.299 * red + 0.587 * green + 0.114 * blue - 128d;
                    secondBlock[rowStart + column] = -0.1687 * red - 0.3313 * green + 0.5 * blue;
                    thirdBlock[rowStart + column] = 0.5 * red - 0.4187 * green - 0.0813 * blue;
                    offset += bytesPerPixel;
                }
                // The last pixel is converted again and repeated; for width 5, columns 5, 6 and 7
                // copy column 4.
                if (width < 8)
                {
                    luma = 0.299 * red + 0.587 * green + 0.114 * blue - 128d;
                    blueDifference = -0.1687 * red - 0.3313 * green + 0.5 * blue;
                    redDifference = 0.5 * red - 0.4187 * green - 0.0813 * blue;
                    for (int column = width; column < 8; column++)
                    {
                        firstBlock[rowStart + column] = luma;
                        secondBlock[rowStart + column] = blueDifference;
                        thirdBlock[rowStart + column] = redDifference;
                    }
                }
                // Skips the unread rest of the row, subtracting only the width actually read.
                offset += stride - width * bytesPerPixel;
            }
            // Rows height through 7 copy row height - 1 column by column, so height must be at
            // least 1 for the (height - 1) * 8 index to stay inside the array.
            if (height < 8)
            {
                for (int column = 0; column < 8; column++)
                {
                    luma = firstBlock[(height - 1) * 8 + column];
                    blueDifference = secondBlock[(height - 1) * 8 + column];
                    redDifference = thirdBlock[(height - 1) * 8 + column];
                    for (int row = height; row < 8; row++)
                    {
                        firstBlock[row * 8 + column] = luma;
                        secondBlock[row * 8 + column] = blueDifference;
                        thirdBlock[row * 8 + column] = redDifference;
                    }
                }
            }
        }

        /// <summary>
        /// Reads an 8x8 block of 8-bit gray pixels.
        /// </summary>
        private void ReadGray8Block(int mcuIndex, byte[] pixels)
        {
            // Single 8x8 block at the block position times 8, written into the existing
            // firstBlock. availableWidth and availableHeight count image pixels from that
            // position, so the block must start inside the image: at row 0 a non-positive
            // availableHeight would copy from index -8.
            int left = mcuIndex % horizontalRefComponent.BlocksPerLine << 3;
            int top = mcuIndex / verticalRefComponent.BlocksPerLine << 3;
            int offset = left * bitsPerPixel / 8;
            int availableWidth = imageWidth - left;
            int availableHeight = imageHeight - top;
            for (int row = 0; row < 8; row++)
            {
                int rowStart = row << 3;
                if (row < availableHeight)
                {
                    // bytesRead counts pixels taken at one byte each, so stride - bytesRead lands
                    // on the block's column in the next row. Padding columns copy their left
                    // neighbour, carrying the last real pixel to the edge: image width 13 and left
                    // 8 give 5 real columns, and columns 5 to 7 copy column 4.
                    int bytesRead = 0;
                    for (int column = 0; column < 8; column++)
                    {
                        if (column < availableWidth)
                        {
                            firstBlock[rowStart + column] = pixels[offset] - 128d;
                            bytesRead++;
                            offset++;
                        }
                        else
                        {
                            firstBlock[rowStart + column] = firstBlock[rowStart + column - 1];
                        }
                    }
                    offset += stride - bytesRead;
                }
                else
                {
                    // Rows below the image copy the row above, so each repeats the last real row.
                    for (int column = 0; column < 8; column++)
                        firstBlock[rowStart + column] = firstBlock[rowStart - 8 + column];
                }
            }
        }

        /// <summary>
        /// Reads an 8x8 block of gray pixels with 1, 4, 8 or 16 bits per pixel.
        /// </summary>
        private void ReadGrayIndexedBlock(int mcuIndex, byte[] pixels)
        {
            int left = mcuIndex % horizontalRefComponent.BlocksPerLine << 3;
            int top = mcuIndex / verticalRefComponent.BlocksPerLine << 3;
            int offset = left * bitsPerPixel / 8;
            int availableWidth = imageWidth - left;
            int availableHeight = imageHeight - top;
            for (int row = 0; row < 8; row++)
            {
                int rowStart = row << 3;
                if (row < availableHeight)
                {
                    int bytesRead = 0;
                    // Each depth has its own loop; a bitsPerPixel other than 1, 4, 8 or 16 matches
                    // no case and leaves the row's entries and the offset as they were.
                    switch (bitsPerPixel)
                    {
                        case 8:
                            for (int column = 0; column < 8; column++)
                            {
                                if (column < availableWidth)
                                {
                                    // Palette values go in unchanged, without subtracting 128.
                                    firstBlock[rowStart + column] = firstPalette[pixels[offset]];
                                    bytesRead++;
                                    offset++;
                                }
                                else
                                {
                                    firstBlock[rowStart + column] = firstBlock[rowStart + column - 1];
                                }
                            }
                            offset += stride - bytesRead;
                            break;

                        case 1:
                            // A whole 8-pixel row fits in one byte because left is a multiple of 8
                            // and left * 1 / 8 is that byte; bits run from most to least
                            // significant, so column 0 is bit 7. The offset never moves inside the
                            // row, so stride alone reaches the next row.
                            int bit = 7;
                            for (int column = 0; column < 8; column++)
                            {
                                if (column < availableWidth)
                                {
                                    firstBlock[rowStart + column] = firstPalette[pixels[offset] >> bit & 1];
                                    bit--;
                                }
                                else
                                {
                                    firstBlock[rowStart + column] = firstBlock[rowStart + column - 1];
                                }
                            }
                            offset += stride;
                            break;

                        case 4:
                            // Two pixels per byte, high nibble first, and a full row uses four
                            // bytes. A clipped row advances only after odd columns: availableWidth
                            // 5 moves 2 bytes (after columns 1 and 3), and bytesRead = 5 / 2 = 2
                            // brings the offset back to the row start before stride is added.
                            if (availableWidth >= 8)
                            {
                                for (int column = 0; column < 8; column += 2)
                                {
                                    firstBlock[rowStart + column] = firstPalette[pixels[offset] >> 4];
                                    firstBlock[rowStart + column + 1] = firstPalette[pixels[offset] & 15];
                                    offset++;
                                }
                                bytesRead = 4;
                            }
                            else
                            {
                                for (int column = 0; column < availableWidth; column++)
                                {
                                    if (column % 2 == 0)
                                    {
                                        firstBlock[rowStart + column] = firstPalette[pixels[offset] >> 4];
                                    }
                                    else
                                    {
                                        firstBlock[rowStart + column] = firstPalette[pixels[offset] & 15];
                                        offset++;
                                    }
                                }
                                for (int column = availableWidth; column < 8; column++)
                                    firstBlock[rowStart + column] = firstBlock[rowStart + column - 1];
                                bytesRead = availableWidth / 2;
                            }
                            offset += stride - bytesRead;
                            break;

                        case 16:
                            // Each sample is two bytes with the low byte first;
                            // ColorBase.LinearConvert16BitTo8Bit reduces it before the 128 offset
                            // is subtracted, and the palette is not used. bytesRead counts
                            // samples, so the row advance subtracts twice that.
                            for (int column = 0; column < 8; column++)
                            {
                                if (column < availableWidth)
                                {
                                    firstBlock[rowStart + column] =
                                        ColorBase.LinearConvert16BitTo8Bit(pixels[offset] | pixels[offset + 1] << 8) - 128d;
                                    bytesRead++;
                                    offset += 2;
                                }
                                else
                                {
                                    firstBlock[rowStart + column] = firstBlock[rowStart + column - 1];
                                }
                            }
                            offset += stride - (bytesRead << 1);
                            break;
                    }
                }
                else
                {
                    // Rows past the bottom copy the row above.
                    for (int column = 0; column < 8; column++)
                        firstBlock[rowStart + column] = firstBlock[rowStart - 8 + column];
                }
            }
        }

        /// <summary>
        /// Reads the MCU of a 1-bit palette image into three component blocks.
        /// </summary>
        private void ReadIndexed1BitBlock(int mcuIndex, byte[] pixels)
        {
            // New zeroed arrays sized by each component's PixelsPerBlock are needed because every
            // pixel is added with +=. The MCU sits at (mcuIndex % BlocksPerLine) * mcuWidth and
            // (mcuIndex / BlocksPerLine) * mcuHeight, and the start offset again has no term for
            // top.
            firstBlock = new double[firstComponent.PixelsPerBlock];
            secondBlock = new double[secondComponent.PixelsPerBlock];
            thirdBlock = new double[thirdComponent.PixelsPerBlock];
            int left = mcuIndex % horizontalRefComponent.BlocksPerLine * mcuWidth;
            int top = mcuIndex / verticalRefComponent.BlocksPerLine * mcuHeight;
            int offset = left * bitsPerPixel / 8;
            int availableWidth = imageWidth - left;
            int availableHeight = imageHeight - top;
            int firstRow, secondRow, thirdRow;
            // Fast path for an MCU wholly inside the image.
            if (availableHeight >= mcuHeight && availableWidth >= mcuWidth)
            {
                for (int row = 0; row < mcuHeight; row++)
                {
                    // A row's start in each block is (row >> vertical shift) << that component's
                    // HorizontalShift; row 5 with a vertical shift of 1 and a HorizontalShift of 3
                    // starts at 2 * 8 = 16.
                    firstRow = row >> firstVerticalShift << firstComponent.HorizontalShift;
                    secondRow = row >> secondVerticalShift << secondComponent.HorizontalShift;
                    thirdRow = row >> thirdVerticalShift << thirdComponent.HorizontalShift;
                    // Only column 7 moves to the next byte, so a row covers at most two bytes:
                    // columns 0-7 read bits 7..0 of the first and columns 8-15 bits 7..0 of the
                    // second. The offset-- after the row undoes that move, so adding stride lands
                    // on the same starting byte one row down.
                    int bit = 7;
                    bool nextByteTaken = false;
                    for (int column = 0; column < mcuWidth; column++)
                    {
                        int index = pixels[offset] >> bit & 1;
                        firstBlock[firstRow + (column >> firstHorizontalShift)] += firstPalette[index] / firstDivisor;
                        secondBlock[secondRow + (column >> secondHorizontalShift)] += secondPalette[index] / secondDivisor;
                        thirdBlock[thirdRow + (column >> thirdHorizontalShift)] += thirdPalette[index] / thirdDivisor;
                        bit--;
                        if (column == 7)
                        {
                            bit = 7;
                            offset++;
                            nextByteTaken = true;
                        }
                    }
                    if (nextByteTaken)
                        offset--;
                    offset += stride;
                }
                return;
            }

            // Edge path: real pixels accumulate as above, and lastIndex starts at 0, so if no
            // column is read the padding uses palette entry 0.
            double firstValue, secondValue, thirdValue;
            int rows = Math.Min(mcuHeight, availableHeight);
            int columns = Math.Min(mcuWidth, availableWidth);
            for (int row = 0; row < rows; row++)
            {
                firstRow = row >> firstVerticalShift << firstComponent.HorizontalShift;
                secondRow = row >> secondVerticalShift << secondComponent.HorizontalShift;
                thirdRow = row >> thirdVerticalShift << thirdComponent.HorizontalShift;
                int bit = 7;
                bool nextByteTaken = false;
                int lastIndex = 0;
                for (int column = 0; column < columns; column++)
                {
                    int index = pixels[offset] >> bit & 1;
                    firstBlock[firstRow + (column >> firstHorizontalShift)] += firstPalette[index] / firstDivisor;
                    secondBlock[secondRow + (column >> secondHorizontalShift)] += secondPalette[index] / secondDivisor;
                    thirdBlock[thirdRow + (column >> thirdHorizontalShift)] += thirdPalette[index] / thirdDivisor;
                    bit--;
                    if (column == 7)
                    {
                        bit = 7;
                        offset++;
                        nextByteTaken = true;
                    }
                    lastIndex = index;
                }
                // Columns past the right edge add the last real pixel's values again through the
                // same shift mapping, so subsampled entries on the edge still receive as many
                // shares as interior ones.
                if (columns < mcuWidth)
                {
                    firstValue = firstPalette[lastIndex] / firstDivisor;
                    secondValue = secondPalette[lastIndex] / secondDivisor;
                    thirdValue = thirdPalette[lastIndex] / thirdDivisor;
                    for (int column = columns; column < mcuWidth; column++)
                    {
                        firstBlock[firstRow + (column >> firstHorizontalShift)] += firstValue;
                        secondBlock[secondRow + (column >> secondHorizontalShift)] += secondValue;
                        thirdBlock[thirdRow + (column >> thirdHorizontalShift)] += thirdValue;
                    }
                }
                if (nextByteTaken)
                    offset--;
                offset += stride;
            }
            if (rows < mcuHeight)
            {
                // Rows past the bottom re-read the last real row from the block's first byte plus
                // stride * (rows - 1) and pad its columns the same way; the offset is reset for
                // every such row, so no byte bookkeeping carries over.
                int lastRowOffset = left * bitsPerPixel / 8 + stride * (rows - 1);
                for (int row = rows; row < mcuHeight; row++)
                {
                    firstRow = row >> firstVerticalShift << firstComponent.HorizontalShift;
                    secondRow = row >> secondVerticalShift << secondComponent.HorizontalShift;
                    thirdRow = row >> thirdVerticalShift << thirdComponent.HorizontalShift;
                    offset = lastRowOffset;
                    int bit = 7;
                    int lastIndex = 0;
                    for (int column = 0; column < columns; column++)
                    {
                        int index = pixels[offset] >> bit & 1;
                        firstBlock[firstRow + (column >> firstHorizontalShift)] += firstPalette[index] / firstDivisor;
                        secondBlock[secondRow + (column >> secondHorizontalShift)] += secondPalette[index] / secondDivisor;
                        thirdBlock[thirdRow + (column >> thirdHorizontalShift)] += thirdPalette[index] / thirdDivisor;
                        bit--;
                        if (column == 7)
                        {
                            bit = 7;
                            offset++;
                        }
                        lastIndex = index;
                    }
                    if (columns < mcuWidth)
                    {
                        firstValue = firstPalette[lastIndex] / firstDivisor;
                        secondValue = secondPalette[lastIndex] / secondDivisor;
                        thirdValue = thirdPalette[lastIndex] / thirdDivisor;
                        for (int column = columns; column < mcuWidth; column++)
                        {
                            firstBlock[firstRow + (column >> firstHorizontalShift)] += firstValue;
                            secondBlock[secondRow + (column >> secondHorizontalShift)] += secondValue;
                            thirdBlock[thirdRow + (column >> thirdHorizontalShift)] += thirdValue;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads the MCU of an 8-bit palette image into three component blocks.
        /// </summary>
        private void ReadIndexed8BitBlock(int mcuIndex, byte[] pixels)
        {
            // Same layout, accumulation and padding as ReadIndexed1BitBlock, but each pixel is one
            // byte used directly as the palette index.
            firstBlock = new double[firstComponent.PixelsPerBlock];
            secondBlock = new double[secondComponent.PixelsPerBlock];
            thirdBlock = new double[thirdComponent.PixelsPerBlock];
            int left = mcuIndex % horizontalRefComponent.BlocksPerLine * mcuWidth;
            int top = mcuIndex / verticalRefComponent.BlocksPerLine * mcuHeight;
            int offset = left * bitsPerPixel / 8;
            int availableWidth = imageWidth - left;
            int availableHeight = imageHeight - top;
            int firstRow, secondRow, thirdRow, index;
            if (availableHeight >= mcuHeight && availableWidth >= mcuWidth)
            {
                for (int row = 0; row < mcuHeight; row++)
                {
                    firstRow = row >> firstVerticalShift << firstComponent.HorizontalShift;
                    secondRow = row >> secondVerticalShift << secondComponent.HorizontalShift;
                    thirdRow = row >> thirdVerticalShift << thirdComponent.HorizontalShift;
                    for (int column = 0; column < mcuWidth; column++)
                    {
                        index = pixels[offset];
                        firstBlock[firstRow + (column >> firstHorizontalShift)] += firstPalette[index] / firstDivisor;
                        secondBlock[secondRow + (column >> secondHorizontalShift)] += secondPalette[index] / secondDivisor;
                        thirdBlock[thirdRow + (column >> thirdHorizontalShift)] += thirdPalette[index] / thirdDivisor;
                        offset++;
                    }
                    // One byte per pixel, so subtracting mcuWidth (or columns on the edge path)
                    // returns to the block's first column before stride is added.
                    offset += stride - mcuWidth;
                }
                return;
            }

            double firstValue, secondValue, thirdValue;
            int rows = Math.Min(mcuHeight, availableHeight);
            int columns = Math.Min(mcuWidth, availableWidth);
            for (int row = 0; row < rows; row++)
            {
                firstRow = row >> firstVerticalShift << firstComponent.HorizontalShift;
                secondRow = row >> secondVerticalShift << secondComponent.HorizontalShift;
                thirdRow = row >> thirdVerticalShift << thirdComponent.HorizontalShift;
                int lastIndex = 0;
                for (int column = 0; column < columns; column++)
                {
                    index = pixels[offset];
                    firstBlock[firstRow + (column >> firstHorizontalShift)] += firstPalette[index] / firstDivisor;
                    secondBlock[secondRow + (column >> secondHorizontalShift)] += secondPalette[index] / secondDivisor;
                    thirdBlock[thirdRow + (column >> thirdHorizontalShift)] += thirdPalette[index] / thirdDivisor;
                    lastIndex = index;
                    offset++;
                }
                if (columns < mcuWidth)
                {
                    firstValue = firstPalette[lastIndex] / firstDivisor;
                    secondValue = secondPalette[lastIndex] / secondDivisor;
                    thirdValue = thirdPalette[lastIndex] / thirdDivisor;
                    for (int column = columns; column < mcuWidth; column++)
                    {
                        firstBlock[firstRow + (column >> firstHorizontalShift)] += firstValue;
                        secondBlock[secondRow + (column >> secondHorizontalShift)] += secondValue;
                        thirdBlock[thirdRow + (column >> thirdHorizontalShift)] += thirdValue;
                    }
                }
                offset += stride - columns;
            }
            if (rows < mcuHeight)
            {
                // Padding rows repeat the indices of the last real row, read again from its start.
                int lastRowOffset = left * bitsPerPixel / 8 + stride * (rows - 1);
                for (int row = rows; row < mcuHeight; row++)
                {
                    firstRow = row >> firstVerticalShift << firstComponent.HorizontalShift;
                    secondRow = row >> secondVerticalShift << secondComponent.HorizontalShift;
                    thirdRow = row >> thirdVerticalShift << thirdComponent.HorizontalShift;
                    offset = lastRowOffset;
                    int lastIndex = 0;
                    for (int column = 0; column < columns; column++)
                    {
                        index = pixels[offset];
                        firstBlock[firstRow + (column >> firstHorizontalShift)] += firstPalette[index] / firstDivisor;
                        secondBlock[secondRow + (column >> secondHorizontalShift)] += secondPalette[index] / secondDivisor;
                        thirdBlock[thirdRow + (column >> thirdHorizontalShift)] += thirdPalette[index] / thirdDivisor;
                        lastIndex = index;
                        offset++;
                    }
                    if (columns < mcuWidth)
                    {
                        firstValue = firstPalette[lastIndex] / firstDivisor;
                        secondValue = secondPalette[lastIndex] / secondDivisor;
                        thirdValue = thirdPalette[lastIndex] / thirdDivisor;
                        for (int column = columns; column < mcuWidth; column++)
                        {
                            firstBlock[firstRow + (column >> firstHorizontalShift)] += firstValue;
                            secondBlock[secondRow + (column >> secondHorizontalShift)] += secondValue;
                            thirdBlock[thirdRow + (column >> thirdHorizontalShift)] += thirdValue;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads the MCU of a 16-bit palette image into three component blocks.
        /// </summary>
        private void ReadIndexed16BitBlock(int mcuIndex, byte[] pixels)
        {
            firstBlock = new double[firstComponent.PixelsPerBlock];
            secondBlock = new double[secondComponent.PixelsPerBlock];
            thirdBlock = new double[thirdComponent.PixelsPerBlock];
            int left = mcuIndex % horizontalRefComponent.BlocksPerLine * mcuWidth;
            int top = mcuIndex / verticalRefComponent.BlocksPerLine * mcuHeight;
            int offset = left * bitsPerPixel / 8;
            int availableWidth = imageWidth - left;
            int availableHeight = imageHeight - top;
            int firstRow, secondRow, thirdRow, index;
            if (availableHeight >= mcuHeight && availableWidth >= mcuWidth)
            {
                for (int row = 0; row < mcuHeight; row++)
                {
                    firstRow = row >> firstVerticalShift << firstComponent.HorizontalShift;
                    secondRow = row >> secondVerticalShift << secondComponent.HorizontalShift;
                    thirdRow = row >> thirdVerticalShift << thirdComponent.HorizontalShift;
                    for (int column = 0; column < mcuWidth; column++)
                    {
                        // The index is big-endian, with the first byte as the high part: bytes
                        // 0x01, 0x02 give 258. This is the opposite order from the 16-bit gray
                        // branch of ReadGrayIndexedBlock, and each palette needs an entry for
                        // every index that occurs, up to 65535.
                        index = (pixels[offset] << 8) + pixels[offset + 1];
                        firstBlock[firstRow + (column >> firstHorizontalShift)] += firstPalette[index] / firstDivisor;
                        secondBlock[secondRow + (column >> secondHorizontalShift)] += secondPalette[index] / secondDivisor;
                        thirdBlock[thirdRow + (column >> thirdHorizontalShift)] += thirdPalette[index] / thirdDivisor;
                        offset += 2;
                    }
                    // Two bytes per pixel, so the advance subtracts mcuWidth * 2 here and columns
                    // * 2 on the edge path.
                    offset += stride - mcuWidth * 2;
                }
                return;
            }

            double firstValue, secondValue, thirdValue;
            int rows = Math.Min(mcuHeight, availableHeight);
            int columns = Math.Min(mcuWidth, availableWidth);
            for (int row = 0; row < rows; row++)
            {
                firstRow = row >> firstVerticalShift << firstComponent.HorizontalShift;
                secondRow = row >> secondVerticalShift << secondComponent.HorizontalShift;
                thirdRow = row >> thirdVerticalShift << thirdComponent.HorizontalShift;
                int lastIndex = 0;
                for (int column = 0; column < columns; column++)
                {
                    index = (pixels[offset] << 8) + pixels[offset + 1];
                    firstBlock[firstRow + (column >> firstHorizontalShift)] += firstPalette[index] / firstDivisor;
                    secondBlock[secondRow + (column >> secondHorizontalShift)] += secondPalette[index] / secondDivisor;
                    thirdBlock[thirdRow + (column >> thirdHorizontalShift)] += thirdPalette[index] / thirdDivisor;
                    offset += 2;
                    lastIndex = index;
                }
                if (columns < mcuWidth)
                {
                    firstValue = firstPalette[lastIndex] / firstDivisor;
                    secondValue = secondPalette[lastIndex] / secondDivisor;
                    thirdValue = thirdPalette[lastIndex] / thirdDivisor;
                    for (int column = columns; column < mcuWidth; column++)
                    {
                        firstBlock[firstRow + (column >> firstHorizontalShift)] += firstValue;
                        secondBlock[secondRow + (column >> secondHorizontalShift)] += secondValue;
                        thirdBlock[thirdRow + (column >> thirdHorizontalShift)] += thirdValue;
                    }
                }
                offset += stride - columns * 2;
            }
            if (rows < mcuHeight)
            {
                int lastRowOffset = left * bitsPerPixel / 8 + stride * (rows - 1);
                for (int row = rows; row < mcuHeight; row++)
                {
                    firstRow = row >> firstVerticalShift << firstComponent.HorizontalShift;
                    secondRow = row >> secondVerticalShift << secondComponent.HorizontalShift;
                    thirdRow = row >> thirdVerticalShift << thirdComponent.HorizontalShift;
                    offset = lastRowOffset;
                    int lastIndex = 0;
                    for (int column = 0; column < columns; column++)
                    {
                        index = (pixels[offset] << 8) + pixels[offset + 1];
                        firstBlock[firstRow + (column >> firstHorizontalShift)] += firstPalette[index] / firstDivisor;
                        secondBlock[secondRow + (column >> secondHorizontalShift)] += secondPalette[index] / secondDivisor;
                        thirdBlock[thirdRow + (column >> thirdHorizontalShift)] += thirdPalette[index] / thirdDivisor;
                        offset += 2;
                        lastIndex = index;
                    }
                    if (columns < mcuWidth)
                    {
                        firstValue = firstPalette[lastIndex] / firstDivisor;
                        secondValue = secondPalette[lastIndex] / secondDivisor;
                        thirdValue = thirdPalette[lastIndex] / thirdDivisor;
                        for (int column = columns; column < mcuWidth; column++)
                        {
                            firstBlock[firstRow + (column >> firstHorizontalShift)] += firstValue;
                            secondBlock[secondRow + (column >> secondHorizontalShift)] += secondValue;
                            thirdBlock[thirdRow + (column >> thirdHorizontalShift)] += thirdValue;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads a partial MCU of a four-component image and pads it with the edge values.
        /// </summary>
        private void ReadPartialFourComponentBlock(byte[] pixels, int offset, int width, int height, int left)
        {
            // first through fourth keep the last pixel's centered and divided values; they pad the
            // columns from width to mcuWidth and carry over between rows. Blocks are added to, not
            // assigned, so the caller must supply zeroed arrays.
            double first = 0d;
            double second = 0d;
            double third = 0d;
            double fourth = 0d;
            int firstRow, secondRow, thirdRow, fourthRow;
            for (int row = 0; row < height; row++)
            {
                firstRow = row >> firstVerticalShift << firstComponent.HorizontalShift;
                secondRow = row >> secondVerticalShift << secondComponent.HorizontalShift;
                thirdRow = row >> thirdVerticalShift << thirdComponent.HorizontalShift;
                fourthRow = row >> fourthVerticalShift << fourthComponent.HorizontalShift;
                for (int column = 0; column < width; column++)
                {
                    // Each pixel contributes (byte - 128) / divisor per component, so byte 200
                    // with divisor 4 adds 18.
                    first = (pixels[offset] - 128d) / firstDivisor;
                    second = (pixels[offset + 1] - 128d) / secondDivisor;
                    third = (pixels[offset + 2] - 128d) / thirdDivisor;
                    fourth = (pixels[offset + 3] - 128d) / fourthDivisor;
                    firstBlock[firstRow + (column >> firstHorizontalShift)] += first;
                    secondBlock[secondRow + (column >> secondHorizontalShift)] += second;
                    thirdBlock[thirdRow + (column >> thirdHorizontalShift)] += third;
                    fourthBlock[fourthRow + (column >> fourthHorizontalShift)] += fourth;
                    offset += bytesPerPixel;
                }
                if (width < mcuWidth)
                {
                    for (int column = width; column < mcuWidth; column++)
                    {
                        firstBlock[firstRow + (column >> firstHorizontalShift)] += first;
                        secondBlock[secondRow + (column >> secondHorizontalShift)] += second;
                        thirdBlock[thirdRow + (column >> thirdHorizontalShift)] += third;
                        fourthBlock[fourthRow + (column >> fourthHorizontalShift)] += fourth;
                    }
                }
                offset += stride - width * bytesPerPixel;
            }
            if (height < mcuHeight)
            {
                // Padding rows re-read the last real row from left * bytesPerPixel + stride *
                // (height - 1); the values are recomputed, so its padding columns take that row's
                // last pixel.
                int lastRowOffset = left * bytesPerPixel + stride * (height - 1);
                for (int row = height; row < mcuHeight; row++)
                {
                    firstRow = row >> firstVerticalShift << firstComponent.HorizontalShift;
                    secondRow = row >> secondVerticalShift << secondComponent.HorizontalShift;
                    thirdRow = row >> thirdVerticalShift << thirdComponent.HorizontalShift;
                    fourthRow = row >> fourthVerticalShift << fourthComponent.HorizontalShift;
                    offset = lastRowOffset;
                    for (int column = 0; column < width; column++)
                    {
                        first = (pixels[offset] - 128d) / firstDivisor;
                        second = (pixels[offset + 1] - 128d) / secondDivisor;
                        third = (pixels[offset + 2] - 128d) / thirdDivisor;
                        fourth = (pixels[offset + 3] - 128d) / fourthDivisor;
                        firstBlock[firstRow + (column >> firstHorizontalShift)] += first;
                        secondBlock[secondRow + (column >> secondHorizontalShift)] += second;
                        thirdBlock[thirdRow + (column >> thirdHorizontalShift)] += third;
                        fourthBlock[fourthRow + (column >> fourthHorizontalShift)] += fourth;
                        offset += bytesPerPixel;
                    }
                    if (width < mcuWidth)
                    {
                        for (int column = width; column < mcuWidth; column++)
                        {
                            firstBlock[firstRow + (column >> firstHorizontalShift)] += first;
                            secondBlock[secondRow + (column >> secondHorizontalShift)] += second;
                            thirdBlock[thirdRow + (column >> thirdHorizontalShift)] += third;
                            fourthBlock[fourthRow + (column >> fourthHorizontalShift)] += fourth;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads an 8x8 block of a four-component image with inverted sample values.
        /// </summary>
        private void ReadInvertedFourComponentBlock(int mcuIndex, byte[] pixels)
        {
            // Always an 8x8 block at the block position times 8; a block wholly inside the image
            // is read in place into the existing arrays.
            int left = mcuIndex % horizontalRefComponent.BlocksPerLine * 8;
            int top = mcuIndex / verticalRefComponent.BlocksPerLine * 8;
            int offset = left * bytesPerPixel;
            if (top + 8 <= imageHeight && left + 8 <= imageWidth)
            {
                for (int rowStart = 0; rowStart < 64; rowStart += 8)
                {
                    for (int column = 0; column < 8; column++)
                    {
                        // 127 - x equals -(x - 128) - 1, so the bytes are inverted and centered in
                        // one step: 0 gives 127, 128 gives -1 and 255 gives -128.
                        firstBlock[rowStart + column] = 127d - pixels[offset];
                        secondBlock[rowStart + column] = 127d - pixels[offset + 1];
                        thirdBlock[rowStart + column] = 127d - pixels[offset + 2];
                        fourthBlock[rowStart + column] = 127d - pixels[offset + 3];
                        offset += bytesPerPixel;
                    }
                    offset += stride - mcuWidth * bytesPerPixel;
                }
                return;
            }
            // Edge blocks pass the clipped width and height, each at most 8, to
            // ReadPartialInvertedFourComponentBlock.
            ReadPartialInvertedFourComponentBlock(pixels, offset, Math.Min(8, imageWidth - left), Math.Min(8, imageHeight - top));
        }

        #endregion
    }
}
