namespace ColorConversion
{
    using System;
    using System.Drawing;
    using Vintasoft.Imaging;
    using Vintasoft.Imaging.ImageColors;
    using Vintasoft.Imaging.ImageProcessing;

    internal partial class ToGray16Command
    {

        /// <summary>
        /// Converts 1-bit image to 16-bit grayscale image.
        /// This method is called from ProcessImageInPlace method.
        /// </summary>
        /// <returns><b>false</b> if the conversion is canceled.</returns>
        private bool ConvertBlackWhiteImage(VintasoftImage image, VintasoftImage grayImage)
        {
            int width = image.Width;
            int height = image.Height;

            int[] palette = image.Palette.GetAsArray();
            // The two palette entries are converted once, and each pixel then picks one of the
            // results.
            int gray0 = ColorBase.ConvertToGrayscale16(palette[0]);
            int gray1 = ColorBase.ConvertToGrayscale16(palette[1]);

            Rectangle wholeRect = new Rectangle(0, 0, width, height);
            PixelManipulator manipulator = image.GetPixelManipulator();
            manipulator.LockBitmapPixels(wholeRect, BitmapLockMode.Read, image.PixelFormat);
            // Stride can be negative for bottom-up layouts, so the buffer is sized from its
            // magnitude.
            byte[] row = new byte[Math.Abs(manipulator.Stride)];

            PixelManipulator destManipulator = grayImage.GetPixelManipulator();
            destManipulator.LockBitmapPixels(wholeRect, BitmapLockMode.Write, PixelFormat.Gray16);
            byte[] dest = new byte[Math.Abs(destManipulator.Stride)];

            bool success = true;
            for (int y = 0; y < height; y++)
            {
                manipulator.ReadRowData(y, row);
                for (int x = 0; x < width; x++)
                {
                    // Pixels are packed eight per byte, most significant bit first. For example, x
                    // = 10 is byte 1, mask 128 >> 2 = 0x20. A set bit selects palette[1].
                    int gray = (row[x >> 3] & (128 >> (x & 7))) != 0 ? gray1 : gray0;
                    // Gray16 is stored low byte first; for example, 0x1234 is written as 0x34,
                    // 0x12.
                    dest[2 * x] = (byte)gray;
                    dest[2 * x + 1] = (byte)(gray >> 8);
                }
                destManipulator.WriteRowData(y, dest);

                // (y + 1) makes the last row report exactly 100.
                if (!RaiseProgress(100f * (y + 1) / height, true))
                {
                    success = false;
                    break;
                }
            }

            // This is also reached after a cancel, so both images are always unlocked, the
            // destination first.
            destManipulator.UnlockPixels();
            grayImage.ClosePixelManipulator(false);
            manipulator.UnlockPixels();
            image.ClosePixelManipulator(false);
            return success;
        }

        /// <summary>
        /// Converts colored (not indexed) image to 16-bit grayscale image.
        /// This method is called from ProcessImageInPlace method.
        /// </summary>
        /// <returns><b>false</b> if the conversion is canceled.</returns>
        private bool ConvertColorImage(VintasoftImage image, VintasoftImage grayImage)
        {
            int width = image.Width;
            int height = image.Height;
            PixelFormat pixelFormat = image.PixelFormat;

            // step is the number of bytes per pixel. In the 16-bit formats, each channel is two
            // little-endian bytes.
            int step;
            bool is16BitChannels = false;
            switch (pixelFormat)
            {
                case PixelFormat.Bgr24:
                    step = 3;
                    break;
                case PixelFormat.Bgr32:
                case PixelFormat.Bgra32:
                    step = 4;
                    break;
                case PixelFormat.Bgr48:
                    step = 6;
                    is16BitChannels = true;
                    break;
                case PixelFormat.Bgra64:
                    step = 8;
                    is16BitChannels = true;
                    break;
                default:
                    // Indexed, gray and 16-bit packed formats are rejected here.
                    throw new ImageProcessingException(RestartState.ImageIsNotSupported, Name, pixelFormat);
            }

            Rectangle wholeRect = new Rectangle(0, 0, width, height);
            PixelManipulator manipulator = image.GetPixelManipulator();
            manipulator.LockBitmapPixels(wholeRect, BitmapLockMode.Read, pixelFormat);
            byte[] row = new byte[Math.Abs(manipulator.Stride)];

            PixelManipulator destManipulator = grayImage.GetPixelManipulator();
            destManipulator.LockBitmapPixels(wholeRect, BitmapLockMode.Write, PixelFormat.Gray16);
            byte[] dest = new byte[Math.Abs(destManipulator.Stride)];

            bool success = true;
            for (int y = 0; y < height; y++)
            {
                manipulator.ReadRowData(y, row);
                for (int x = 0, i = 0; x < width; x++, i += step)
                {
                    int gray;
                    if (is16BitChannels)
                    {
                        // Channels are stored in B, G, R order. Any alpha channel is skipped by
                        // the step.
                        int b = row[i] | (row[i + 1] << 8);
                        int g = row[i + 2] | (row[i + 3] << 8);
                        int r = row[i + 4] | (row[i + 5] << 8);
                        // The weights 19595 + 38470 + 7471 sum to 65536, which is
                        // 0.299/0.587/0.114 scaled by 2^16. White stays 65535. long is needed
                        // because 38470 * 65535 exceeds int.MaxValue.
                        gray = (int)((19595L * r + 38470L * g + 7471L * b) >> 16);
                    }
                    else
                    {
                        // row[i + 2] is red and row[i] is blue. The 8-bit luminance is then scaled
                        // to 16 bits.
                        gray = ColorBase.LinearConvert8BitTo16Bit(ColorBase.GetLuminance(row[i + 2], row[i + 1], row[i]));
                    }
                    dest[2 * x] = (byte)gray;
                    dest[2 * x + 1] = (byte)(gray >> 8);
                }
                destManipulator.WriteRowData(y, dest);

                if (!RaiseProgress(100f * (y + 1) / height, true))
                {
                    success = false;
                    break;
                }
            }

            destManipulator.UnlockPixels();
            grayImage.ClosePixelManipulator(false);
            manipulator.UnlockPixels();
            image.ClosePixelManipulator(false);
            return success;
        }

    }
}
