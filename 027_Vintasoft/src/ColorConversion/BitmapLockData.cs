namespace ColorConversion
{
    /// <summary>
    /// Provides access to the Bitmap pixel data.
    /// </summary>
    internal class BitmapLockData
    {
        #region Fields

        /// <summary>
        /// Describes one locked rectangle of a bitmap; only the pixel format, stride and
        /// first-pixel address are exposed.
        /// </summary>
        Vintasoft.Imaging.VintasoftBitmap _image;
        int x;
        int y;
        int _width;
        /// <summary>
        /// Can be negative for bottom-up layouts; callers take its absolute value, as
        /// RawBitmapWriter does.
        /// </summary>
        int _stride;
        int _rowWidthInBytes;
        int _rowSizeInBytes;
        System.IntPtr _bitmapPixelDataPointer;
        int _height;
        Vintasoft.Imaging.BitmapLockMode _lockMode;

        #endregion

        #region Constructors

        internal BitmapLockData(Vintasoft.Imaging.VintasoftBitmap image, int x, int y, int width, int stride, int rowWidthInBytes,
            int rowSizeInBytes, System.IntPtr bitmapPixelDataPointer, int height, Vintasoft.Imaging.BitmapLockMode lockMode)
        {
            _image = image;
            this.x = x;
            this.y = y;
            _width = width;
            _stride = stride;
            _rowWidthInBytes = rowWidthInBytes;
            _rowSizeInBytes = rowSizeInBytes;
            _bitmapPixelDataPointer = bitmapPixelDataPointer;
            _height = height;
            _lockMode = lockMode;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the pixel format of the Bitmap.
        /// </summary>
        /// <returns>PixelFormat that specifies the format of the pixel information 
        /// in this Bitmap. This property is read-only.</returns>
        internal Vintasoft.Imaging.PixelFormat PixelFormat
        {
            get { return _image.PixelFormat; }
        }


        /// <summary>
        /// Returns the distance, in bytes, from the left edge of 
        /// one scan line to the next.
        /// </summary>
        /// <returns>Distance, in bytes, from the left edge of 
        /// one scan line to the next.</returns>
        internal int GetStride()
        {
            return _stride;
        }

        /// <summary>
        /// Gets a memory address of the first pixel data.
        /// This property is read-only.
        /// </summary>
        /// <returns>IntPtr that represents a memory address of the first pixel data.</returns>
        internal System.IntPtr Scan0
        {
            get { return _bitmapPixelDataPointer; }
        }

        internal System.IntPtr GetScan0()
        {
            return _bitmapPixelDataPointer;
        }

        internal int GetHeight()
        {
            return _height;
        }

        internal int GetRowWidthInBytes()
        {
            return _rowWidthInBytes;
        }

        internal Vintasoft.Imaging.BitmapLockMode GetLockMode()
        {
            return _lockMode;
        }

        internal Vintasoft.Imaging.PixelFormat GetPixelFormat()
        {
            return _image.PixelFormat;
        }

        #endregion

    }
}
