/*
 * Holds the bit layout of a 16-bit BGR pixel. The constructor sets the green width from the pixel
 * format, then derives the green shift and mask from that width. The two static instances are
 * built once and reused.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Vintasoft.Imaging;

namespace ColorConversion
{
    /// <summary>
    /// Color information of 16-bit RGB color.
    /// </summary>
    internal struct Rgb16Layout
    {
        internal const int FiveBitMaxA = 5;
        internal const int FiveBitMaxB = 5;
        internal const int FiveBitMaxC = 5;

        internal const int ThirtyOneMaxA = 0x1F; // 31
        internal const int ThirtyOneMaxB = 0x1F; // 31

        internal const int ThreeBitsA = 3;
        internal const int ThreeBitsB = 3;

        internal readonly int GreenBits;
        internal readonly int GreenShift;
        internal readonly int GreenMask;
        internal readonly int RemainderBits;


        [SuppressMessage("Microsoft.Performance", "CA1805:DoNotInitializeUnnecessarily")]
        internal Rgb16Layout(PixelFormat pixelFormat)
        {
            // Only Bgr555 and Bgr565 are accepted; any other PixelFormat throws ArgumentException.
            switch (pixelFormat)
            {
                case PixelFormat.Bgr555:
                    this.GreenBits = 5; // Use 5 Green bits for 555 format
                    this.RemainderBits = 3;
                    break;

                case PixelFormat.Bgr565:
                    this.GreenBits = 6; // Use 6 Green bits for 565 format
                    this.RemainderBits = 2;
                    break;

                default:
                    throw new ArgumentException();
            }

            const int RBitCount = 5; // Always 5 bits for red, 5 bits for blue
            // For example, 5 + 5 gives 10 for Bgr555, and 5 + 6 gives 11 for Bgr565.
            this.GreenShift = RBitCount + this.GreenBits;

            // This sets GreenBits low bits to one: (1 << 5) - 1 = 31 for Bgr555, and (1 << 6) - 1
            // = 63 for Bgr565.
            this.GreenMask = (1 << this.GreenBits) - 1;
        }

        /// <summary>
        /// Static initializers run once per type, so callers share these values instead of
        /// switching on the format each time.
        /// </summary>
        internal static Rgb16Layout Bgr555Layout
            = new Rgb16Layout(PixelFormat.Bgr555);
        internal static Rgb16Layout Bgr565Layout
            = new Rgb16Layout(PixelFormat.Bgr565);
    }
}
