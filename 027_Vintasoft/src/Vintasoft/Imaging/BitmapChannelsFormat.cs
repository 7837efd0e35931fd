using System;

namespace Vintasoft.Imaging
{
    /// <summary>
    /// Describes the color channels of a bitmap.
    /// </summary>
    [Serializable]
    public struct BitmapChannelsFormat
    {

        int _bitsPerPixel;

        /// <summary>
        /// Initializes a new instance of the <see cref="BitmapChannelsFormat"/> structure.
        /// </summary>
        /// <param name="bitsPerPixel">The number of bits per pixel.</param>
        public BitmapChannelsFormat(int bitsPerPixel)
        {
            _bitsPerPixel = bitsPerPixel;
        }

        /// <summary>
        /// Gets the number of bits per pixel.
        /// </summary>
        public int BitsPerPixel
        {
            get { return _bitsPerPixel; }
        }

        /// <summary>
        /// Returns the channels format of specified pixel format.
        /// </summary>
        /// <param name="pixelFormat">The pixel format.</param>
        public static BitmapChannelsFormat FromPixelFormat(PixelFormat pixelFormat)
        {
            return new BitmapChannelsFormat(VintasoftBitmap.GetBitsPerPixel(pixelFormat));
        }

    }
}
