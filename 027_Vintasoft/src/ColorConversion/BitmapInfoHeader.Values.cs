using Vintasoft.Imaging;

namespace ColorConversion
{
    internal partial class BitmapInfoHeader
    {

        /// <summary>
        /// Gets the number of bits per pixel.
        /// </summary>
        internal BlockSize BitCount
        {
            get { return this.bitCount; }
        }

        /// <summary>
        /// Gets the compression of the pixels.
        /// </summary>
        internal ElementType Compression
        {
            get { return this.compression; }
        }

        /// <summary>
        /// Gets the layout of the channels of a 16-bit pixel.
        /// </summary>
        internal Orientation RgbFormat
        {
            get { return this.rgbFormat; }
        }

        /// <summary>
        /// Returns the compression of the pixels.
        /// </summary>
        internal ElementType GetCompression()
        {
            return this.compression;
        }

        /// <summary>
        /// Returns the width of the image, in pixels.
        /// </summary>
        internal int GetWidth()
        {
            return this.width;
        }

        /// <summary>
        /// Returns the height of the image as stored: a negative height marks rows stored top-down.
        /// </summary>
        internal int GetHeight()
        {
            return this.height;
        }

        /// <summary>
        /// Returns the palette, or null if the image has none.
        /// </summary>
        internal int[] GetPalette()
        {
            return this.palette;
        }

        /// <summary>
        /// Returns the red mask of bit-field pixels.
        /// </summary>
        internal int GetRedMask()
        {
            return this.redMask;
        }

        /// <summary>
        /// Returns the resolution of the image; a resolution that is not stored gives the screen resolution.
        /// </summary>
        internal Resolution GetResolution()
        {
            double horizontal = this.horizontalResolution;
            if (horizontal <= 0)
                horizontal = ImagingEnvironment.ScreenDpiX;
            return new Resolution((float)horizontal, (float)this.VerticalResolution2);
        }

        /// <summary>
        /// Sets the resolution of the image.
        /// </summary>
        internal void SetResolution(Resolution resolution)
        {
            this.horizontalResolution = resolution.Horizontal;
            this.verticalResolution = resolution.Vertical;
            this.hasResolution = true;
        }

        /// <summary>
        /// Gets a value indicating whether the header stores the resolution.
        /// </summary>
        internal bool HasResolution
        {
            get { return this.hasResolution && this.horizontalResolution > 0 && this.verticalResolution > 0; }
        }

        /// <summary>
        /// Returns the size of the pixel data stored in the header, in bytes (0 if not stored).
        /// </summary>
        internal uint GetImageSize()
        {
            return this.imageSize;
        }

        /// <summary>
        /// Sets the size of the pixel data, in bytes.
        /// </summary>
        internal void SetImageSize(uint size)
        {
            this.imageSize = size;
        }

    }
}
