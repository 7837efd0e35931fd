using System;
using Vintasoft.Imaging;

#region For internal usage
#pragma warning disable 1591

namespace ColorConversion
{
    /// <summary>
    /// Compares colors by their quantized components.
    /// </summary>
    internal class QuantizedColorComparer : ColorComparerBase
    {
        private PixelFormat _targetPixelFormat;

        /// <summary>
        /// Creates a new instance of the <see cref="QuantizedColorComparer"/> class.
        /// </summary>
        /// <param name="image">The image for processing.</param>
        /// <param name="targetPixelFormat">The pixel format, which defines the quantization.</param>
        internal QuantizedColorComparer(VintasoftImage image, PixelFormat targetPixelFormat)
            : base(image)
        {
            _targetPixelFormat = targetPixelFormat;
        }

        /// <summary>
        /// Determines that colors have the same components higher then 3 bits.
        /// </summary>
        internal override bool IsSameQuantizedRgb(byte red1, byte green1, byte blue1,
                                                  byte red2, byte green2, byte blue2)
        {
            // Each channel keeps its top 5 bits, so values 0 to 7 are equal to one another and 7
            // and 8 are not.
            return red1 >> 3 == red2 >> 3 &&
                   green1 >> 3 == green2 >> 3 &&
                   blue1 >> 3 == blue2 >> 3;
        }

        /// <summary>
        /// Returns color capacity (in arrays) for pixel histogram calculation.
        /// </summary>
        internal override int GetPaletteSize(int pixelCount)
        {
            // Indexed8 and Gray8 use 4 bits per channel, giving indices up to 15*256+15*16+15 =
            // 4095, hence 4096 slots.
            if (_targetPixelFormat == PixelFormat.Indexed8 || _targetPixelFormat == PixelFormat.Gray8)
                return 4096;
            return 1024;
        }

        /// <summary>
        /// Calculates quantized index of color.
        /// </summary>
        internal override int GetQuantizedIndex(int red, int green, int blue)
        {
            if (_targetPixelFormat == PixelFormat.Indexed8 || _targetPixelFormat == PixelFormat.Gray8)
                return (red >> 4 << 8) + (green >> 4 << 4) + (blue >> 4);
            // Other formats keep 2 bits per channel; the largest index is 3*256+3*16+3 = 819,
            // which fits in 1024.
            return (red >> 6 << 8) + (green >> 6 << 4) + (blue >> 6);
        }

        /// <summary>
        /// Finds minimum distance according to limitation for a given color
        /// and obtains a palette color index with minimal distance.
        /// </summary>
        internal byte FindNearestPaletteIndex(int colorCount,
                                              byte[] paletteReds, byte[] paletteGreens, byte[] paletteBlues,
                                              byte colorRed, byte colorGreen, byte colorBlue)
        {
            int colorIndex = 0;
            int minDistance = Int32.MaxValue;

            int distance = 0;

            for (int i = 0; i < colorCount; i++)
            {
                // Channel differences are weighted green 64, red 32 and blue 8; a difference of 5
                // in green alone scores 320.
                distance = (Math.Abs(paletteReds[i] - colorRed) << 5) +
                           (Math.Abs(paletteGreens[i] - colorGreen) << 6) +
                           (Math.Abs(paletteBlues[i] - colorBlue) << 3);

                /*  Find the difference.  */
                if (distance < minDistance)
                {
                    minDistance = distance;
                    colorIndex = i;

                    /* Found close color  */
                    if (minDistance < 347)
                        break;
                }
            }

            // The index is cast to byte, so palettes larger than 256 entries wrap the returned
            // index.
            return (byte)colorIndex;
        }
    }
}

#pragma warning restore 1591
#endregion
