using EncodedStrings;

namespace Vintasoft.Twain
{
    /// <summary>
    /// Represents a metadata of a native image.
    /// </summary>
    /// <remarks>
    /// Actual values are set after image acquisition from data source.
    /// </remarks>
    public sealed class ImageInfo
    {

        #region Fields

        /// <summary>
        /// Width, height, pixel type, bit count, samples, resolution and compression are fixed at
        /// construction; only width, height, bit count and compression have internal setters.
        /// </summary>
        private int _width;
        private int _height;
        private PixelType _pixelType;
        private int _bitCount;
        private int _samplesPerPixel;
        private Resolution _resolution;
        private TwainImageCompression _compression;
        /// <summary>
        /// Returned by GetDataLength; no setter changes it after construction.
        /// </summary>
        private int _dataLength;

        /// <summary>
        /// Both cached byte counts depend on width and bit count, so every setter of either must
        /// recompute them or they go stale.
        /// </summary>
        private int _scanLineByteCount;
        private int _imageByteCount;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageInfo"/> class.
        /// </summary>
        /// <param name="width">The width of the image.</param>
        /// <param name="height">The height of the image.</param>
        /// <param name="pixelType">Type of the pixel.</param>
        /// <param name="bitCount">The bit count of image.</param>
        /// <param name="samplesPerPixel">The number of channels in the image.</param>
        /// <param name="resolution">The resolution of image.</param>
        /// <param name="compression">The compression factor of image.</param>
        /// <param name="dataLength">The length of the image data.</param>
        internal ImageInfo(int width, int height, PixelType pixelType, int bitCount, int samplesPerPixel, Resolution resolution, TwainImageCompression compression, int dataLength)
        {
            _width = width;
            _height = height;
            _pixelType = pixelType;
            _bitCount = bitCount;
            _samplesPerPixel = samplesPerPixel;
            _resolution = resolution;
            _compression = compression;
            _dataLength = dataLength;

            // Derived once here from width and bitCount; SetWidth and SetBitCount repeat this pair
            // of calls.
            _scanLineByteCount = AcquiredImage.GetStride(width, bitCount);
            _imageByteCount = AcquiredImage.GetPixelBytes(width, bitCount);
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the width of the image.
        /// </summary>
        public int Width
        {
            get
            {
                return _width;
            }
        }

        /// <summary>
        /// Gets the height of the image.
        /// </summary>
        public int Height
        {
            get
            {
                return _height;
            }
        }

        /// <summary>
        /// Gets the type of the pixel of the image.
        /// </summary>
        public PixelType PixelType
        {
            get
            {
                return _pixelType;
            }
        }

        /// <summary>
        /// Gets the bit count of the image.
        /// </summary>
        public int BitCount
        {
            get
            {
                return _bitCount;
            }
        }

        /// <summary>
        /// Gets the number of channels in the image.
        /// </summary>
        public int SamplesPerPixel
        {
            get
            {
                return _samplesPerPixel;
            }
        }

        /// <summary>
        /// Gets the resolution of the image.
        /// </summary>
        public Resolution Resolution
        {
            get
            {
                return _resolution;
            }
        }
        /// <summary>
        /// Gets the compression factor of the image.
        /// </summary>
        public TwainImageCompression Compression
        {
            get
            {
                return _compression;
            }
        }

        #endregion



        #region Internal Methods

        /// <summary>
        /// Gets the length of the image data.
        /// </summary>
        internal int GetDataLength()
        {
            return _dataLength;
        }

        /// <summary>
        /// Gets the number of bytes that comprise the scan line of the native image.
        /// </summary>
        internal int GetStride()
        {
            return _scanLineByteCount;
        }

        /// <summary>
        /// Gets the pixel byte count of the native image.
        /// </summary>
        internal int GetBytesPerPixel()
        {
            return _imageByteCount;
        }

        #endregion



        #region Methods

        /// <summary>
        /// Converts the numeric representation of the value to its equivalent string representation.
        /// </summary>
        /// <returns>
        /// The string representation of the value of this instance.
        /// </returns>
        public override string ToString()
        {
            // Format arguments are passed in a fixed order: width, height, pixel type, bit count,
            // samples, resolution, compression.
            return string.Format(EncodedStringTable.DecodeAt20430Len208(), this.Width, this.Height, this.PixelType, this.BitCount, this.SamplesPerPixel, this.Resolution, this.Compression);
        }


        /// <summary>
        /// Sets the image width.
        /// </summary>
        /// <param name="value">The new width of the image.</param>
        internal void SetWidth(int value)
        {
            _width = value;
            // Recomputed because stride and pixel byte count are functions of width.
            _scanLineByteCount = AcquiredImage.GetStride(_width, _bitCount);
            _imageByteCount = AcquiredImage.GetPixelBytes(_width, _bitCount);
        }


        /// <summary>
        /// Sets the image height.
        /// </summary>
        /// <param name="value">The new height of the image.</param>
        internal void SetHeight(int value)
        {
            _height = value;
        }


        /// <summary>
        /// Sets the image bit count.
        /// </summary>
        /// <param name="value">The new bit count of the image.</param>
        internal void SetBitCount(int value)
        {
            _bitCount = value;
            // Recomputed because stride and pixel byte count are functions of bit count.
            _scanLineByteCount = AcquiredImage.GetStride(_width, _bitCount);
            _imageByteCount = AcquiredImage.GetPixelBytes(_width, _bitCount);
        }


        /// <summary>
        /// Sets the pixel byte count.
        /// </summary>
        /// <param name="value">The new pixel byte count.</param>
        internal void SetBytesPerPixel(int value)
        {
            // Overrides the computed value; a later SetWidth or SetBitCount replaces it again.
            _imageByteCount = value;
        }


        /// <summary>
        /// Sets the image data compression to "none".
        /// </summary>
        internal void ClearCompression()
        {
            // Used once the data no longer holds compressed bytes, so later code treats it as raw
            // pixels.
            _compression = TwainImageCompression.None;
        }

        #endregion

    }
}
