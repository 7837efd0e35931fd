/*
 * Samples pixels along an image's edges to find a border colour, decides ink polarity from the
 * border of a 1-bit image, and copies a rectangle of image data into a destination buffer at a
 * given position. The border detectors share inherited state (width, height, stride,
 * bytesPerPixel) and hand each sample to AddSampleColor or AddSampleGray, stopping as soon as one
 * returns false. BitDepthProcessor picks a copy routine from the image bit count and reports
 * progress once per row; a false progress result aborts the copy. BitReader supplies bit-level
 * reads of 1-bit rows, and ColorMatcher compares colours against a reference with a tolerance.
 */
namespace AcquiredImageProcessing {
    using System;
    using Vintasoft.Twain;
    using Vintasoft.Twain.ImageProcessing;

    /// <summary>
    /// Reads the border of a palette image: mask holds one palette index per pixel, and pix is read
    /// as a palette with 4 bytes per entry, of which the first three are passed on as a colour.
    /// </summary>
    internal class RgbBorderCheck : BorderColorDetector {
        internal RgbBorderCheck() {
        }

        internal override bool RequiresSecondPass() {
            return false;
        }

        /// <summary>
        /// Walks the top and bottom rows together, then the left and right columns together,
        /// returning false as soon as a sample is rejected. The row loop runs from cropMargin to
        /// width - 2 * cropMargin, so with width 100 and cropMargin 5 it reads 85 samples per row,
        /// starting at column 5.
        /// </summary>
        internal override bool ScanLines(ImageInfo image, byte[] pix, byte[] mask, int cropMargin) {
            int offset1 = cropMargin;
            // Same column as offset1, but on the last row: stride * (height - 1) bytes further on.
            int offset2 = stride * (height - 1) + offset1;
            for (int i = cropMargin; i < width - cropMargin * 2; i++) {
                int paletteIndex = mask[offset1];
                // Each palette entry takes 4 bytes, so index 3 starts at byte 12.
                int colorOffset = paletteIndex * 4;
                if (!AddSampleColor(pix[colorOffset], pix[colorOffset + 1], pix[colorOffset + 2], paletteIndex))
                    return false;

                paletteIndex = mask[offset2];
                colorOffset = paletteIndex * 4;
                if (!AddSampleColor(pix[colorOffset], pix[colorOffset + 1], pix[colorOffset + 2], paletteIndex))
                    return false;

                offset1++;
                offset2++;
            }
            offset1 = cropMargin;
            // Both column offsets start on row 0 and move down one row per step by adding stride,
            // so the corner pixels are sampled again here.
            offset2 = width - 1 - cropMargin * 2;
            for (int i = cropMargin; i < height - cropMargin * 2; i++) {
                int paletteIndex = mask[offset1];
                // Shifting left by 2 is the same multiply by 4 used for the other samples.
                int colorOffset = paletteIndex << 2;
                if (!AddSampleColor(pix[colorOffset], pix[colorOffset + 1], pix[colorOffset + 2], paletteIndex))
                    return false;

                paletteIndex = mask[offset2];
                colorOffset = paletteIndex * 4;
                if (!AddSampleColor(pix[colorOffset], pix[colorOffset + 1], pix[colorOffset + 2], paletteIndex))
                    return false;

                offset1 += stride;
                offset2 += stride;
            }
            return true;
        }
    }

    /// <summary>
    /// Reads 16-bit grey samples, low byte first, from the border of the mask buffer.
    /// </summary>
    internal class WordBorderCheck : BorderColorDetector {
        internal override int GetDefaultColor() {
            return 31;
        }

        internal WordBorderCheck() {
        }

        internal override bool ScanLines(ImageInfo image, byte[] pix, byte[] mask, int cropMargin) {
            // Offsets here are in bytes, so the column margin is scaled by bytesPerPixel.
            int offset1 = cropMargin * bytesPerPixel;
            int offset2 = stride * (height - 1) + offset1;
            for (int i = cropMargin; i < width - cropMargin * 2; i++) {
                // Two bytes form one sample with the first as the low byte: 0x34 followed by 0x12
                // gives 0x1234.
                if (!AddSampleGray(mask[offset1] + (mask[offset1 + 1] << 8)))
                    return false;

                if (!AddSampleGray(mask[offset2] + (mask[offset2 + 1] << 8)))
                    return false;

                offset1 += bytesPerPixel;
                offset2 += bytesPerPixel;
            }
            offset1 = cropMargin * bytesPerPixel;
            // Byte offset of the right-hand column on row 0.
            offset2 = (width - 1 - cropMargin * 2) * bytesPerPixel;
            for (int i = cropMargin; i < height - cropMargin * 2; i++) {
                if (!AddSampleGray(mask[offset1] + (mask[offset1 + 1] << 8)))
                    return false;

                if (!AddSampleGray(mask[offset2] + (mask[offset2 + 1] << 8)))
                    return false;

                offset1 += stride;
                offset2 += stride;
            }
            return true;
        }
    }

    internal partial class RandomDitherSource : BorderColorDetector {
        internal RandomDitherSource() {
            // Packs three quantized components into bits 16-23, 8-15 and 0-7 of the default
            // colour.
            defaultColor = ColorHelper.QuantizeComponent(255) << 16 | ColorHelper.QuantizeComponent(255) << 8 | ColorHelper.QuantizeComponent(255);
        }
    }

    internal partial class DefaultBorderCheck : BorderColorDetector {
        internal DefaultBorderCheck() {
        }
    }

    /// <summary>
    /// Holds only a static method; the private constructor stops instances from being made.
    /// </summary>
    internal class BorderInkDetector {
        private BorderInkDetector() {
        }

        /// <summary>
        /// Counts the set bits on the outer border of a 1-bit image and uses palette[0] to pick the
        /// foreground index. If palette[0] is 255 the count is turned into a count of clear bits.
        /// When the count reaches 10% of the border, threshold becomes ulong.MaxValue and the
        /// foreground is index 1 if palette[0] is 0, otherwise index 0; below 10% threshold is
        /// ulong.MinValue and the choice is reversed.
        /// </summary>
        internal static void DetectBorderInk(ImageInfo image, byte[] palette, byte[] pix, out ulong threshold, out byte foregroundColor) {
            threshold = ulong.MinValue;
            foregroundColor = 1;
            int width = image.Width;
            int height = image.Height;
            bool[] topRow = BitReader.GetRowBits(pix, image.GetStride(), 0);
            bool[] bottomRow = BitReader.GetRowBits(pix, image.GetStride(), height - 1);
            int setPixelCount = 0;
            for (int i = 0; i < width; i++) {
                if (topRow[i])
                    setPixelCount++;
                if (bottomRow[i])
                    setPixelCount++;
            }
            bool[] leftColumn = BitReader.GetColumnBits(image, pix, 0);
            bool[] rightColumn = BitReader.GetColumnBits(image, pix, width - 1);
            // Rows 0 and height - 1 were already counted, so the columns start at row 1 and stop
            // before the last row, counting each corner once.
            for (int j = 1; j < height - 1; j++) {
                if (leftColumn[j])
                    setPixelCount++;
                if (rightColumn[j])
                    setPixelCount++;
            }
            // For a 100 x 50 image this is 200 + 96 = 296 pixels, so 30 or more counted pixels
            // pass the 10% test.
            int borderPixelCount = (width * 2) + ((height - 2) * 2);
            if (palette[0] == 255)
                setPixelCount = borderPixelCount - setPixelCount;

            if (borderPixelCount * 0.1 <= setPixelCount) {
                threshold = ulong.MaxValue;
                if (palette[0] == 0) {
                    foregroundColor = 1;
                } else {
                    foregroundColor = 0;
                }
            } else {
                threshold = ulong.MinValue;
                if (palette[0] == 0) {
                    foregroundColor = 0;
                } else {
                    foregroundColor = 1;
                }
            }
        }
    }

    internal partial class PendingStep : AcquiredImageProcessorBase {
        private int foregroundPixelsCountMinimal;
        private int foregroundPixelsAreaWidth;
        private ulong threshold;
        private byte foregroundColor;

        /// <summary>
        /// Only stores the settings; nothing is computed here.
        /// </summary>
        internal PendingStep(int foregroundPixelsCountMinimal, int foregroundPixelsAreaWidth, ulong threshold, byte foregroundColor) {
            this.foregroundPixelsCountMinimal = foregroundPixelsCountMinimal;
            this.foregroundPixelsAreaWidth = foregroundPixelsAreaWidth;
            this.threshold = threshold;
            this.foregroundColor = foregroundColor;
        }
    }

    /// <summary>
    /// Copies a width x height block starting at (srcX, srcY) of the image into dstBuffer at (dstX,
    /// dstY). The destination stride comes from dstLineSize and the bit depth, and each copy
    /// routine reports progress once per row.
    /// </summary>
    internal class BitDepthProcessor : AcquiredImageProcessorBase {
        private AcquiredImageProcessingAction action;
        private int srcX;
        private int srcY;
        private int width;
        private int height;
        private byte[] dstBuffer;
        private int dstLineSize;
        private int dstBitsCount;
        private int dstX;
        private int dstY;
        private ProgressCallback progressCallback;

        internal BitDepthProcessor(AcquiredImageProcessingAction action, int srcX, int srcY, int width, int height, byte[] dstBuffer, int dstLineSize, int dstBitsCount, int dstX, int dstY, ProgressCallback progressEvent) {
            this.action = action;
            this.srcX = srcX;
            this.srcY = srcY;
            this.width = width;
            this.height = height;
            this.dstBuffer = dstBuffer;
            this.dstLineSize = dstLineSize;
            this.dstBitsCount = dstBitsCount;
            this.dstX = dstX;
            this.dstY = dstY;
            this.progressCallback = progressEvent;
        }

        internal override AcquiredImageProcessingAction GetAction() {
            return this.action;
        }

        /// <summary>
        /// Reads pixel data from the array passed as dst. Bit counts 16, 24, 32 and 48 are whole
        /// bytes per pixel and share one routine; any other bit count returns false, as does a
        /// cancelled progress report.
        /// </summary>
        internal override bool Process(ImageInfo image, byte[] src, ref byte[] dst) {
            switch (image.BitCount) {
                case 1: {
                        return this.Copy1Bit(image, dst, this.srcX, this.srcY, this.width, this.height, this.dstBuffer, this.dstX, this.dstY);
                    }
                case 4: {
                        return this.Copy4Bit(image, dst, this.srcX, this.srcY, this.width, this.height, this.dstBuffer, this.dstX, this.dstY);
                    }
                case 8: {
                        return this.Copy8Bit(image, dst, this.srcX, this.srcY, this.width, this.height, this.dstBuffer, this.dstX, this.dstY);
                    }
                case 0x10:
                case 0x18:
                case 0x20:
                case 0x30: {
                        return this.CopyMultiByte(image, dst, this.srcX, this.srcY, this.width, this.height, this.dstBuffer, this.dstX, this.dstY);
                    }
            }
            return false;
        }

        /// <summary>
        /// Copies 1-bit rows bit by bit through a BitReader. dstBitsCount is the number of free low
        /// bits in the first destination byte: dstX 3 gives 5, and a byte-aligned dstX gives 0.
        /// With width 20 and dstX 3 the row is split into 5 head bits, 1 whole byte and a 7-bit
        /// tail.
        /// </summary>
        private bool Copy1Bit(ImageInfo image, byte[] source, int srcX, int srcY, int width, int height, byte[] dstBuffer, int dstX, int dstY) {
            int sourceStride = image.GetStride();
            // Holds one source row, so the reader always starts at the row's first bit.
            byte[] buffer = new byte[sourceStride];
            int destinationStride = AcquiredImageProcessorBase.GetStride(this.dstLineSize, 1);
            float progressStep = 100f / height;
            float percentProgress = 0f;
            int sourceIndex = sourceStride * srcY;
            int destinationIndex = (destinationStride * dstY) + (dstX >> 3);
            int dstBitsCount = 8 - (dstX % 8);
            if (dstBitsCount == 8) {
                dstBitsCount = 0;
            }
            int wholeByteCount = (width - dstBitsCount) >> 3;
            int tailBitCount = (width - dstBitsCount) - (wholeByteCount * 8);

            byte firstByteMask = 0;
            // Sets the top 8 - dstBitsCount bits; for dstBitsCount 5 the loop runs three times and
            // gives 0xE0, the destination pixels before dstX.
            for (int j = 0; j < (8 - dstBitsCount); j++) {
                firstByteMask = (byte)(firstByteMask >> 1);
                firstByteMask = (byte)(firstByteMask | 0x80);
            }

            // The top tailBitCount bits are set, which selects the tail pixels taken from the
            // source. For tailBitCount = 7 this is 0xFE.
            byte tailMask = 0;
            for (int k = 0; k < tailBitCount; k++) {
                tailMask = (byte)(tailMask >> 1);
                tailMask = (byte)(tailMask | 0x80);
            }
            // The low (8 - tailBitCount) bits are set, which keeps the destination pixels after the
            // copied tail. For tailBitCount = 7 this is 0x01.
            byte keepMask = 0;
            for (int m = 0; m < (8 - tailBitCount); m++) {
                keepMask = (byte)(keepMask << 1);
                keepMask = (byte)(keepMask | 1);
            }
            for (int i = 0; i < height; i++) {
                Array.Copy(source, sourceIndex, buffer, 0, sourceStride);
                BitReader reader = new BitReader(buffer, sourceStride);
                int bitsToSkip = srcX;
                // Moves the reader to srcX in steps of at most 31 bits, so no single Skip call is
                // asked for more than that.
                while (bitsToSkip > 0x1f) {
                    reader.Skip(0x1f);
                    bitsToSkip -= 0x1f;
                }
                if (bitsToSkip > 0) {
                    reader.Skip(bitsToSkip);
                }
                int index = destinationIndex;
                uint bits;
                if (dstBitsCount != 0) {
                    // The top 8 bits of the peeked value are taken as the next 8 source pixels.
                    bits = reader.PeekBits();
                    byte headByte = (byte)((bits >> 0x18) & 0xff);
                    // A zero destination byte just gets the source bits ORed into its low
                    // dstBitsCount bits. Otherwise the byte is ANDed with the source bits, and
                    // firstByteMask leaves its top 8 - dstBitsCount bits untouched.
                    if (dstBuffer[destinationIndex] == 0) {
                        // Shifts the first source pixel down to bit dstBitsCount - 1; for
                        // dstBitsCount 5 the shift is 3.
                        headByte = (byte)(headByte >> (8 - dstBitsCount));
                        dstBuffer[destinationIndex] = (byte)(dstBuffer[destinationIndex] | headByte);
                    } else {
                        headByte = (byte)(headByte >> (8 - dstBitsCount));
                        headByte = (byte)(headByte | firstByteMask);
                        dstBuffer[destinationIndex] = (byte)(dstBuffer[destinationIndex] & headByte);
                    }

                    reader.Skip(dstBitsCount);
                    index++;
                }
                if (wholeByteCount != 0) {
                    for (int byteNumber = 0; byteNumber < wholeByteCount; byteNumber++) {
                        bits = reader.PeekBits();
                        dstBuffer[index++] = (byte)((bits >> 0x18) & 0xff);
                        reader.Advance(8);
                    }
                }
                if (tailBitCount != 0) {
                    bits = reader.PeekBits();
                    byte tailByte = (byte)((bits >> 0x18) & 0xff);
                    // Same two cases as the head byte: tailMask limits the ORed bits to the tail,
                    // and keepMask protects the destination bits after it during the AND.
                    if (dstBuffer[index] == 0) {
                        tailByte = (byte)(tailByte & tailMask);
                        dstBuffer[index] = (byte)(dstBuffer[index] | tailByte);
                    } else {
                        tailByte = (byte)(tailByte | keepMask);
                        dstBuffer[index] = (byte)(dstBuffer[index] & tailByte);
                    }

                }
                sourceIndex += sourceStride;
                destinationIndex += destinationStride;
                percentProgress += progressStep;
                // A false result stops the copy; the rows after this one stay as they were in
                // dstBuffer.
                if (!this.ReportProgress(percentProgress, true)) {
                    return false;
                }

            }
            return true;
        }

        /// <summary>
        /// Copies 4-bit pixels, two per byte with the first pixel in the high nibble. Each row's
        /// indexes are recomputed from its row number.
        /// </summary>
        private bool Copy4Bit(ImageInfo image, byte[] buffer, int srcX, int srcY, int width, int height, byte[] dstBuffer, int dstX, int dstY) {
            int sourceStride = image.GetStride();
            int destinationStride = AcquiredImageProcessorBase.GetStride(this.dstLineSize, 4);
            float progressStep = 100f / height;
            float percentProgress = 0f;
            int sourceIndex = (sourceStride * srcY) + (srcX >> 1);
            int destinationIndex = (destinationStride * dstY) + (dstX >> 1);
            int pixelsLeft;
            int pendingByte = 0;
            int nextByte = 0;
            for (int row = 0; row < height; row++) {
                sourceIndex = (sourceStride * (srcY + row)) + (srcX >> 1);
                destinationIndex = (destinationStride * (dstY + row)) + (dstX >> 1);
                pixelsLeft = width;
                // With an even dstX the nibbles line up and whole bytes are copied; width >> 1
                // bytes cover all pixels but a trailing odd one.
                if ((dstX % 2) == 0) {
                    for (int byteNumber = 0; byteNumber < (pixelsLeft >> 1); byteNumber++) {
                        dstBuffer[destinationIndex++] = buffer[sourceIndex++];
                    }
                } else {
                    // With an odd dstX every source nibble moves one place: the first pixel goes
                    // into the low nibble of the destination byte, and &= 240 keeps the pixel
                    // already in its high nibble.
                    pendingByte = buffer[sourceIndex++];
                    byte valToSet = (byte)((pendingByte & 240) >> 4);
                    dstBuffer[destinationIndex] &= 240;
                    dstBuffer[destinationIndex++] |= valToSet;
                    pixelsLeft--;

                    pendingByte = (pendingByte & 15) << 4;
                    // Each output byte joins the carried low nibble of the previous source byte
                    // with the high nibble of the next. Width 4 at dstX 1 writes the first pixel,
                    // one joined byte and then one leftover pixel.
                    for (int i = 0; i < (pixelsLeft >> 1); i++) {
                        nextByte = buffer[sourceIndex++];
                        pendingByte |= nextByte >> 4;
                        dstBuffer[destinationIndex++] = (byte)pendingByte;
                        pendingByte = (nextByte & 15) << 4;
                    }
                }
                // A leftover odd pixel goes into the high nibble while the low nibble is kept. In
                // the aligned case it is the high nibble of the next source byte; in the shifted
                // case it is the nibble already carried in pendingByte.
                if ((pixelsLeft % 2) != 0) {
                    byte valToSet = (byte)(((dstX % 2) == 0) ? (buffer[sourceIndex] & 240) : pendingByte);
                    dstBuffer[destinationIndex] &= 15;
                    dstBuffer[destinationIndex] |= valToSet;
                }
                percentProgress += progressStep;
                if (!this.ReportProgress(percentProgress, true)) {
                    return false;

                }
            }
            return true;
        }

        /// <summary>
        /// One byte per pixel, so each row is a single Array.Copy of width bytes.
        /// </summary>
        private bool Copy8Bit(ImageInfo image, byte[] buffer, int srcX, int srcY, int width, int height, byte[] dstBuffer, int dstX, int dstY) {
            int bitCount = image.BitCount;
            int sourceStride = image.GetStride();
            int destinationStride = AcquiredImageProcessorBase.GetStride(this.dstLineSize, bitCount);
            float progressStep = 100f / height;
            float percentProgress = 0f;
            int sourceIndex = (sourceStride * srcY) + srcX;
            int destinationIndex = (destinationStride * dstY) + dstX;
            for (int i = 0; i < height; i++) {
                Array.Copy(buffer, sourceIndex, dstBuffer, destinationIndex, width);
                sourceIndex += sourceStride;
                destinationIndex += destinationStride;
                percentProgress += progressStep;
                if (!this.ReportProgress(percentProgress, true)) {
                    return false;
                }

            }
            return true;
        }

        /// <summary>
        /// Whole-byte pixels: 24 bits gives 3 bytes per pixel, so a 10-pixel row copies 30 bytes.
        /// </summary>
        private bool CopyMultiByte(ImageInfo image, byte[] buffer, int srcX, int srcY, int width, int height, byte[] dstBuffer, int dstX, int dstY) {
            int bytesPerPixel = image.BitCount >> 3;
            int bitCount = image.BitCount;
            int sourceStride = image.GetStride();
            int destinationStride = AcquiredImageProcessorBase.GetStride(this.dstLineSize, bitCount);
            float progressStep = 100f / height;
            float percentProgress = 0f;
            int sourceIndex = (sourceStride * srcY) + (srcX * bytesPerPixel);
            int destinationIndex = (destinationStride * dstY) + (dstX * bytesPerPixel);
            int length = width * bytesPerPixel;
            for (int i = 0; i < height; i++) {
                Array.Copy(buffer, sourceIndex, dstBuffer, destinationIndex, length);
                sourceIndex += sourceStride;
                destinationIndex += destinationStride;
                percentProgress += progressStep;
                // Calls the stored callback directly; a false result stops the copy after this
                // row.
                if (!this.progressCallback(percentProgress, true)) {
                    return false;
                }

            }
            return true;
        }
    }

    internal partial class BitReader {
        private uint bitCache;
        private byte[] data;
        private int dataLength;
        private int bytePosition;
        private int bitPosition;
        private static int[] bitMasks;
        private static int[] byteBitMasks;

        /// <summary>
        /// Builds the bit masks. bitMasks lists bits most significant first within each byte, bytes
        /// taken from low to high: entry 0 is 1 &lt;&lt; 7, entry 7 is 1 &lt;&lt; 0 and entry 8 is
        /// 1 &lt;&lt; 15. byteBitMasks runs from 0x80 at entry 0 down to 0x01 at entry 7.
        /// </summary>
        static BitReader() {
            bitMasks = new int[32];
            int index = 0;
            int maskIndex = 0;
            for (index = 0; index < 4; index++) {
                for (int i = 7; i >= 0; i--) {
                    bitMasks[maskIndex] = 1 << ((index * 8) + i);
                    maskIndex++;
                }
            }

            byteBitMasks = new int[8];
            index = 7;
            maskIndex = 0;
            while (index >= 0) {
                byteBitMasks[maskIndex] = 1 << index;
                index--;
                maskIndex++;
            }
        }

        /// <summary>
        /// Setup is left to Initialize with the buffer and its byte length.
        /// </summary>
        internal BitReader(byte[] bits, int length) {
            this.Initialize(bits, length);
        }
    }

    /// <summary>
    /// Treats a colour as matching the reference when each component is within 7 of it, or failing
    /// that, when every component falls in the same ColorHelper level as the reference.
    /// </summary>
    internal class ColorMatcher {
        private const int Tolerance = 8;
        private byte red;
        private byte green;
        private byte blue;
        private int redLevel;
        private int greenLevel;
        private int blueLevel;

        internal ColorMatcher(byte redComponent, byte greenComponent, byte blueComponent) {
            this.red = redComponent;
            this.green = greenComponent;
            this.blue = blueComponent;
            // The reference levels are worked out once here, so each match only has to find the
            // levels of the input colour.
            this.redLevel = ColorHelper.GetComponentLevel(redComponent);
            this.greenLevel = ColorHelper.GetComponentLevel(greenComponent);
            this.blueLevel = ColorHelper.GetComponentLevel(blueComponent);
        }

        internal bool MatchesReference(byte red, byte green, byte blue) {
            // The test is strict, so a reference of 100 matches 107 directly, while 108 falls
            // through to the level comparison.
            if ((((Math.Abs(red - this.red) < Tolerance) && (Math.Abs(green - this.green) < Tolerance)) && (Math.Abs(blue - this.blue) < Tolerance))) {
                return true;
            }
            int inputRedLevel = ColorHelper.GetComponentLevel(red);
            int inputGreenLevel = ColorHelper.GetComponentLevel(green);
            int inputBlueLevel = ColorHelper.GetComponentLevel(blue);
            return ((((inputRedLevel == this.redLevel) && (inputGreenLevel == this.greenLevel)) && (inputBlueLevel == this.blueLevel)));
        }
    }
}
