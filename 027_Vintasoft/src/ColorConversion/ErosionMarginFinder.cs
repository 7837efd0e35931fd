/*
 * Finds a single packed color that dominates the border of an image. The image is locked for
 * reading once, and the same color arrays are filled by one or two border passes and then tested
 * against a half-of-total threshold. A result is accepted when one color reaches that share, or
 * when the most frequent color matches BORDER_ERROR under the quantized comparer. Otherwise the
 * method returns false.
 */
using System;
using System.Drawing;
using Vintasoft.Imaging;

#region For internal usage
#pragma warning disable 1591

namespace ColorConversion
{
    /// <summary>
    /// Finds the dominant color of image border.
    /// </summary>
    internal static partial class ErosionMarginFinder
    {
        /// <summary>
        /// Capacity of the color arrays.
        /// </summary>
        private const int MAX_COLOR_COUNT = 50;

        /// <summary>
        /// The border error
        /// </summary>
        private const int BORDER_ERROR = -1;

        /// <summary>
        /// The auto color
        /// </summary>
        private const int AUTO_COLOR = unchecked((int)0xFF000000);
         
        /// <summary>
        /// Gets the dominant color of image border.
        /// </summary>
        /// <param name="image">The image</param>
        /// <param name="boundsEntireImage">The found color.</param>
        /// <returns><b>true</b> if color is found; otherwise, <b>false</b>.</returns>
        internal static bool TryFindErosionMargin(VintasoftImage image, out int boundsEntireImage)
        {
            // The out value stays AUTO_COLOR on every path that returns false.
            boundsEntireImage = AUTO_COLOR;

            int imageWidth = image.Width;
            int imageHeight = image.Height;

            // With an undefined target format, the comparer treats two colors as equal when each
            // of their RGB components matches in its top five bits.
            ColorComparerBase comparer = new QuantizedColorComparer(image, PixelFormat.Undefined);

            // allocate storage for color counters
            int[] colorValues = new int[MAX_COLOR_COUNT];
            // Only colorCount entries of the two arrays are meaningful. The arrays are shared by
            // both border passes and are not reset between them.
            int colorCount = 0;
            int[] colorCounters = new int[MAX_COLOR_COUNT];

            int parameterToExclude = 0;
            bool ignoreMaxColorWhenUsingBorder = false;

            int channelCount = 0;
            PixelFormat processingPixelFormat = PixelFormat.Undefined;

            // 48-bit and 64-bit sources are read through 8-bit-per-channel formats. For any other
            // format, channelCount stays 0 and the lock format stays Undefined.
            switch (image.PixelFormat)
            {
                case PixelFormat.Bgr24:
                case PixelFormat.Bgr48:
                    channelCount = 3;
                    processingPixelFormat = PixelFormat.Bgr24;
                    break;
                case PixelFormat.Bgr32:
                    channelCount = 4;
                    processingPixelFormat = PixelFormat.Bgra32;
                    ignoreMaxColorWhenUsingBorder = false;
                    break;
                case PixelFormat.Bgra32:
                case PixelFormat.Bgra64:
                    channelCount = 4;
                    processingPixelFormat = PixelFormat.Bgra32;
                    ignoreMaxColorWhenUsingBorder = true;
                    break;
            }
            PixelManipulator image1PixelManipulator = image.GetPixelManipulator();
            // The lock is read-only. The finally block below releases it on every return path.
            image1PixelManipulator.LockBitmapPixels(new Rectangle(0, 0, imageWidth, imageHeight), BitmapLockMode.Read, processingPixelFormat);
            try
            {
                // A false result from the border scan ends the search with no color found.
                if (!CheckBorder(image1PixelManipulator, imageWidth, imageHeight,
                   channelCount, ignoreMaxColorWhenUsingBorder,
                   colorValues, ref colorCount, colorCounters, 0, comparer))
                {
                    return false;
                }

                // Example: a 100x50 image gives (100 + 50) * 2 = 300.
                int totalPixelInBorder = (imageWidth + imageHeight) * 2;
                if (TryGetDominantColor(totalPixelInBorder, colorValues, colorCount,
                    colorCounters, ref boundsEntireImage))
                {
                    return true;
                }

                if (GetDominantColorFromColorInformation(totalPixelInBorder, colorValues, colorCount,
                    colorCounters, ref boundsEntireImage))
                {
                    return true;
                }

                parameterToExclude = GetMaximumColorParameterFromColorsArray(colorValues, colorCount, colorCounters);

                // The packed value -1 has 255 in its red, green and blue bytes. With the 5-bit
                // comparison, any color whose three components are all at least 248 matches it.
                if (comparer.IsSameColorPacked(parameterToExclude, BORDER_ERROR))
                {
                    boundsEntireImage = BORDER_ERROR;
                    return true;
                }

                // The offset is capped at 4 and shrinks for narrow images. Example: a 100x50 image
                // gives min(100, min(50, 5)) - 1 = 4, and a 3-pixel-wide image gives 2.
                int borderEffect = Math.Min(imageWidth, Math.Min(imageHeight, 5)) - 1;
                if (!CheckBorder(image1PixelManipulator, imageWidth, imageHeight, channelCount,
                    ignoreMaxColorWhenUsingBorder, colorValues, ref colorCount, colorCounters,
                    borderEffect, comparer))
                {
                    return false;
                }

                // The counters still hold the first pass's counts, so the total is doubled to
                // match the two passes. Example: 300 becomes 600, and the threshold becomes 300.
                totalPixelInBorder *= 2;
                if (GetDominantColorFromColorInformation(totalPixelInBorder, colorValues, colorCount,
                    colorCounters, ref boundsEntireImage))
                {
                    return true;
                }

                parameterToExclude = GetMaximumColorParameterFromColorsArray(colorValues, colorCount, colorCounters);
                if (comparer.IsSameColorPacked(parameterToExclude, BORDER_ERROR))
                {
                    boundsEntireImage = BORDER_ERROR;
                    return true;
                }

                return false;
            }
            finally
            {
                // The pixels must be unlocked before the manipulator is closed.
                image1PixelManipulator.UnlockPixels();
                image.ClosePixelManipulator(false);
            }
        }

        /// <summary>
        /// Gets the dominant color from information.
        /// </summary>
        /// <param name="totalPixel">The total pixel.</param>
        /// <param name="colorValues">The color values.</param>
        /// <param name="count">The count of colors.</param>
        /// <param name="colorCounters">The color counters.</param>
        /// <param name="dominantColor">Color of the dominant.</param>
        /// <returns><b>true</b> if dominant color is found; otherwise, <b>false</b>.</returns>
        private static bool GetDominantColorFromColorInformation(int totalPixel, int[] colorValues, int count, int[] colorCounters, ref int dominantColor)
        {
            // Colors are checked in array order, and the first color that reaches the threshold
            // wins. When count is 0, the method returns false.
            for (int i = 0; i < count; i++)
            {
                // The threshold is inclusive. Example: with totalPixel = 300, a counter of 150
                // qualifies and 149 does not.
                if (totalPixel * 0.5 <= colorCounters[i])
                {
                    dominantColor = colorValues[i];
                    return true;
                }
            }
            return false;
        }
    }
}

#pragma warning restore 1591
#endregion
