using System;
using System.Drawing;

using Vintasoft.Imaging;
using Vintasoft.Imaging.ImageColors;
using Vintasoft.Imaging.ImageProcessing;

namespace ColorConversion
{
    partial class PixelFormatConverter
    {

        /// <summary>
        /// Reads the 16-bit blue, green, red and alpha values of a pixel from a row.
        /// </summary>
        delegate void PixelReader(byte[] row, int x, out int blue, out int green, out int red, out int alpha);

        /// <summary>
        /// Gets a value indicating whether the alpha channel of the source is kept.
        /// </summary>
        bool GetKeepAlpha()
        {
            return this.alphaPreservationMode;
        }

        /// <summary>
        /// Make 1-bpp image RGB.
        /// </summary>
        bool ConvertBlackWhite(VintasoftImage image, VintasoftImage result)
        {
            int[] palette = image.Palette.GetAsArray();
            return ConvertRows(image, result, delegate (byte[] row, int x, out int b, out int g, out int r, out int a)
            {
                // Pixels are packed 8 per byte with the most significant bit first. Example: x =
                // 10 reads byte 1, shifted right by 5. The bit selects palette entry 0 or 1.
                int color = palette[(row[x >> 3] >> (7 - (x & 7))) & 1];
                // The palette int holds blue in the low byte, then green and red, with alpha in
                // the top byte.
                b = ColorBase.LinearConvert8BitTo16Bit((byte)color);
                g = ColorBase.LinearConvert8BitTo16Bit((byte)(color >> 8));
                r = ColorBase.LinearConvert8BitTo16Bit((byte)(color >> 16));
                a = ColorBase.LinearConvert8BitTo16Bit((byte)(color >> 24));
            });
        }

        /// <summary>
        /// Make 16-bpp grayscale image RGB.
        /// </summary>
        bool ConvertGray16(VintasoftImage image, VintasoftImage result)
        {
            return ConvertRows(image, result, delegate (byte[] row, int x, out int b, out int g, out int r, out int a)
            {
                // A little-endian 16-bit sample is copied into all three colour channels, and the
                // pixel is always opaque.
                b = g = r = row[2 * x] | (row[2 * x + 1] << 8);
                a = 0xFFFF;
            });
        }

        /// <summary>
        /// Make 48-bpp image RGB.
        /// </summary>
        bool ConvertBgr48(VintasoftImage image, VintasoftImage result)
        {
            return ConvertRows(image, result, delegate (byte[] row, int x, out int b, out int g, out int r, out int a)
            {
                // Each pixel takes 6 bytes: 16-bit little-endian blue, green, red.
                int i = 6 * x;
                b = row[i] | (row[i + 1] << 8);
                g = row[i + 2] | (row[i + 3] << 8);
                r = row[i + 4] | (row[i + 5] << 8);
                a = 0xFFFF;
            });
        }

        /// <summary>
        /// Make 64-bpp image 32-bpp RGB without alpha channel.
        /// </summary>
        bool ConvertBgra64ToBgr32(VintasoftImage image, VintasoftImage result)
        {
            return ConvertRows(image, result, delegate (byte[] row, int x, out int b, out int g, out int r, out int a)
            {
                // The pixel layout is 8 bytes, but the alpha bytes at i + 6 and i + 7 are skipped
                // and alpha is forced to full.
                int i = 8 * x;
                b = row[i] | (row[i + 1] << 8);
                g = row[i + 2] | (row[i + 3] << 8);
                r = row[i + 4] | (row[i + 5] << 8);
                a = 0xFFFF;
            });
        }

        /// <summary>
        /// Make 64-bpp image RGB with alpha channel.
        /// </summary>
        bool ConvertBgra64(VintasoftImage image, VintasoftImage result)
        {
            return ConvertRows(image, result, delegate (byte[] row, int x, out int b, out int g, out int r, out int a)
            {
                // Each pixel takes 8 bytes: 16-bit little-endian blue, green, red, alpha.
                int i = 8 * x;
                b = row[i] | (row[i + 1] << 8);
                g = row[i + 2] | (row[i + 3] << 8);
                r = row[i + 4] | (row[i + 5] << 8);
                a = row[i + 6] | (row[i + 7] << 8);
            });
        }

        /// <summary>
        /// Converts the rows of the source image into the rows of the result image.
        /// </summary>
        /// <returns><b>false</b> if the conversion is canceled.</returns>
        bool ConvertRows(VintasoftImage image, VintasoftImage result, PixelReader readPixel)
        {
            int width = image.Width;
            int height = image.Height;
            PixelFormat resultPixelFormat = result.PixelFormat;
            // Only a Bgra64 result gets 16-bit channels. Every other result format gets 4 bytes
            // per pixel in B, G, R, A order, so the result must have that layout.
            bool isResult64 = resultPixelFormat == PixelFormat.Bgra64;
            // A Bgr32 result gets full alpha whatever the reader returns.
            bool isResultOpaque = resultPixelFormat == PixelFormat.Bgr32;

            Rectangle rect = new Rectangle(0, 0, width, height);
            PixelManipulator sourceManipulator = image.GetPixelManipulator();
            sourceManipulator.LockBitmapPixels(rect, BitmapLockMode.Read, image.PixelFormat);
            // The stride can be negative, so the row buffer is sized by its magnitude.
            byte[] sourceRow = new byte[Math.Abs(sourceManipulator.Stride)];

            PixelManipulator destManipulator = result.GetPixelManipulator();
            destManipulator.LockBitmapPixels(rect, BitmapLockMode.Write, resultPixelFormat);
            byte[] destRow = new byte[Math.Abs(destManipulator.Stride)];

            bool success = true;
            for (int y = 0; y < height; y++)
            {
                sourceManipulator.ReadRowData(y, sourceRow);
                int destIndex = 0;
                for (int x = 0; x < width; x++)
                {
                    int b, g, r, a;
                    readPixel(sourceRow, x, out b, out g, out r, out a);
                    if (isResultOpaque)
                        a = 0xFFFF;
                    if (isResult64)
                    {
                        // Each 16-bit channel is written little-endian, low byte first.
                        destRow[destIndex++] = (byte)b;
                        destRow[destIndex++] = (byte)(b >> 8);
                        destRow[destIndex++] = (byte)g;
                        destRow[destIndex++] = (byte)(g >> 8);
                        destRow[destIndex++] = (byte)r;
                        destRow[destIndex++] = (byte)(r >> 8);
                        destRow[destIndex++] = (byte)a;
                        destRow[destIndex++] = (byte)(a >> 8);
                    }
                    else
                    {
                        destRow[destIndex++] = ColorBase.LinearConvert16BitTo8Bit(b);
                        destRow[destIndex++] = ColorBase.LinearConvert16BitTo8Bit(g);
                        destRow[destIndex++] = ColorBase.LinearConvert16BitTo8Bit(r);
                        destRow[destIndex++] = ColorBase.LinearConvert16BitTo8Bit(a);
                    }
                }
                destManipulator.WriteRowData(y, destRow);

                // Progress is a percentage reported after each row. Example: height 200 at y = 49
                // gives 25%. If the progress handler returns false, the loop stops and the rows
                // after it are left unwritten.
                if (!RaiseProgress(100f * (y + 1) / height, true))
                {
                    success = false;
                    break;
                }
            }

            // This point is reached after a cancel too, because the loop exits with break. Each
            // manipulator is unlocked before it is closed.
            destManipulator.UnlockPixels();
            result.ClosePixelManipulator(false);
            sourceManipulator.UnlockPixels();
            image.ClosePixelManipulator(false);
            return success;
        }

    }
}
