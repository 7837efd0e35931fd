namespace AcquiredImageProcessing {
    using System;
    using Vintasoft.Twain;
    using Vintasoft.Twain.ImageProcessing;

    // Border scans of the 24/32-bit and 48-bit detectors and the canvas fill step; the classes are declared in lars.cs and WhiteBorderDetector.cs.

    internal partial class RandomDitherSource {
        /// <summary>
        /// Samples the red, green and blue bytes of the top and bottom rows, then of the left and right columns.
        /// </summary>
        internal override bool ScanLines(ImageInfo image, byte[] pix, byte[] mask, int cropMargin) {
            return BorderScan.ScanRgb(this, mask, cropMargin, false);
        }
    }

    internal partial class WhiteBorderDetector {
        internal override bool ScanLines(ImageInfo image, byte[] pix, byte[] mask, int cropMargin) {
            return BorderScan.ScanRgb(this, mask, cropMargin, true);
        }
    }

    internal partial class DefaultBorderCheck {
        /// <summary>
        /// Samples 16-bit little-endian red, green and blue channels of the border pixels.
        /// </summary>
        internal override bool ScanLines(ImageInfo image, byte[] pix, byte[] mask, int cropMargin) {
            // offset1 starts cropMargin pixels into the first row. offset2 is the same column in
            // the last row.
            int offset1 = cropMargin * bytesPerPixel;
            int offset2 = stride * (height - 1) + offset1;
            for (int i = cropMargin; i < width - cropMargin * 2; i++) {
                // Each channel is a 16-bit little-endian word at 2-byte steps. The scan stops at
                // the first sample the detector refuses.
                if (!AddSampleRgb16(BorderScan.Word(mask, offset1), BorderScan.Word(mask, offset1 + 2), BorderScan.Word(mask, offset1 + 4)))
                    return false;
                if (!AddSampleRgb16(BorderScan.Word(mask, offset2), BorderScan.Word(mask, offset2 + 2), BorderScan.Word(mask, offset2 + 4)))
                    return false;
                offset1 += bytesPerPixel;
                offset2 += bytesPerPixel;
            }
            offset1 = cropMargin * bytesPerPixel;
            // The column scans start in the first row, at the left column cropMargin pixels in and
            // at the right column width - 1 - 2 * cropMargin, then move down one stride per step.
            offset2 = (width - 1 - cropMargin * 2) * bytesPerPixel;
            for (int i = cropMargin; i < height - cropMargin * 2; i++) {
                if (!AddSampleRgb16(BorderScan.Word(mask, offset1), BorderScan.Word(mask, offset1 + 2), BorderScan.Word(mask, offset1 + 4)))
                    return false;
                if (!AddSampleRgb16(BorderScan.Word(mask, offset2), BorderScan.Word(mask, offset2 + 2), BorderScan.Word(mask, offset2 + 4)))
                    return false;
                offset1 += stride;
                offset2 += stride;
            }
            return true;
        }
    }

    internal static class BorderScan {
        /// <summary>
        /// Little-endian: bytes 0x34, 0x12 give 0x1234.
        /// </summary>
        internal static int Word(byte[] data, int offset) {
            return data[offset] | (data[offset + 1] << 8);
        }

        /// <summary>
        /// alt chooses AddSampleColorAlt over AddSampleColor. Both get the first three bytes of the
        /// pixel and 0 for the fourth value.
        /// </summary>
        static bool Add(BorderColorDetector detector, byte[] data, int offset, bool alt) {
            if (alt)
                return detector.AddSampleColorAlt(data[offset], data[offset + 1], data[offset + 2], 0);
            return detector.AddSampleColor(data[offset], data[offset + 1], data[offset + 2], 0);
        }

        /// <summary>
        /// Scans the top and bottom rows pixel by pixel, then the left and right columns row by
        /// row. It returns false as soon as the detector refuses a sample, and the remaining pixels
        /// are not read.
        /// </summary>
        internal static bool ScanRgb(BorderColorDetector detector, byte[] data, int cropMargin, bool alt) {
            int bpp = detector.bytesPerPixel;
            int offset1 = cropMargin * bpp;
            int offset2 = detector.stride * (detector.height - 1) + offset1;
            for (int i = cropMargin; i < detector.width - cropMargin * 2; i++) {
                if (!Add(detector, data, offset1, alt) || !Add(detector, data, offset2, alt))
                    return false;
                offset1 += bpp;
                offset2 += bpp;
            }
            offset1 = cropMargin * bpp;
            offset2 = (detector.width - 1 - cropMargin * 2) * bpp;
            for (int i = cropMargin; i < detector.height - cropMargin * 2; i++) {
                if (!Add(detector, data, offset1, alt) || !Add(detector, data, offset2, alt))
                    return false;
                offset1 += detector.stride;
                offset2 += detector.stride;
            }
            return true;
        }
    }

    internal partial class PendingStep {
        internal override AcquiredImageProcessingAction GetAction() {
            return AcquiredImageProcessingAction.ResizeCanvas;
        }

        /// <summary>
        /// Fills a canvas of the step's width and height with the border fill: an index byte for
        /// 1, 4 and 8-bit images (all bits set for a set 1-bit pattern), the channels of the
        /// pattern (16 bits each, red at bit 32, green at 16, blue at 0) for deeper images.
        /// </summary>
        internal override bool Process(ImageInfo imageInfo, byte[] currData, ref byte[] newData) {
            int bitCount = imageInfo.BitCount;
            // foregroundPixelsCountMinimal is used as the row length in pixels and
            // foregroundPixelsAreaWidth as the number of rows.
            int stride = GetStride(foregroundPixelsCountMinimal, bitCount);
            // A buffer that is large enough is reused as is. The 24, 32 and 48-bit cases write
            // only the canvas rows, so bytes past them keep their old values.
            if (newData == null || newData.Length < stride * foregroundPixelsAreaWidth)
                newData = new byte[stride * foregroundPixelsAreaWidth];
            // These keep only the low byte of each 16-bit channel. Red 0x00FF, green 0x0080 and
            // blue 0x0010 (threshold 0x00FF00800010) give bytes FF, 80, 10.
            byte red = (byte)(threshold >> 32);
            byte green = (byte)(threshold >> 16);
            byte blue = (byte)threshold;
            switch (bitCount) {
                case 1:
                    // Only an all-ones pattern gives set bits; any other value fills with 0.
                    Fill(newData, threshold == ulong.MaxValue ? (byte)0xFF : (byte)0);
                    break;
                case 4:
                    // Both nibbles take the low nibble of foregroundColor, because the byte cast
                    // drops the rest: 5 gives 0x55 and 0x1A gives 0xAA.
                    Fill(newData, (byte)((foregroundColor << 4) | (foregroundColor & 15)));
                    break;
                case 8:
                    Fill(newData, foregroundColor);
                    break;
                case 16:
                    // Only the red channel is written, low byte first.
                    for (int i = 0; i + 1 < newData.Length; i += 2) {
                        newData[i] = (byte)(threshold >> 32);
                        newData[i + 1] = (byte)(threshold >> 40);
                    }
                    break;
                case 24:
                case 32:
                    int bytes = bitCount / 8;
                    for (int y = 0; y < foregroundPixelsAreaWidth; y++) {
                        int offset = y * stride;
                        for (int x = 0; x < foregroundPixelsCountMinimal; x++, offset += bytes) {
                            newData[offset] = red;
                            newData[offset + 1] = green;
                            newData[offset + 2] = blue;
                            if (bytes == 4)
                                newData[offset + 3] = 255;
                        }
                    }
                    break;
                case 48:
                    for (int y = 0; y < foregroundPixelsAreaWidth; y++) {
                        int offset = y * stride;
                        for (int x = 0; x < foregroundPixelsCountMinimal; x++, offset += 6) {
                            for (int c = 0; c < 3; c++) {
                                // c = 0, 1, 2 reads red (>> 32), green (>> 16) and blue (>> 0),
                                // each written low byte first.
                                ushort channel = (ushort)(threshold >> (32 - c * 16));
                                newData[offset + c * 2] = (byte)channel;
                                newData[offset + c * 2 + 1] = (byte)(channel >> 8);
                            }
                        }
                    }
                    break;
            }
            // Other bit counts leave the buffer as is and still report success.
            return true;
        }

        static void Fill(byte[] data, byte value) {
            for (int i = 0; i < data.Length; i++)
                data[i] = value;
        }
    }
}
