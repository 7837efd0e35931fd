namespace Vintasoft.Imaging.Media
{
    #region Using directives

    using System.Runtime.InteropServices;

    using Video;

    #endregion

    /// <summary>
    /// Describes an image format of an image capture device: the image size and the bits per pixel.
    /// </summary>
    /// <remarks>
    /// Two formats are equal when their width, height and bits per pixel are equal.
    /// </remarks>
    public sealed class ImageCaptureFormat
    {

        #region Fields

        readonly int _width;
        readonly int _height;
        readonly int _bitsPerPixel;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageCaptureFormat"/> class from a video media type.
        /// </summary>
        /// <param name="mediaType">
        /// The media type; its format block is read here and stays owned by the caller.
        /// </param>
        internal ImageCaptureFormat(AMMediaType mediaType)
        {
            // The bitmap header sits at a different place in the two video format blocks;
            // other format types carry no image size and give an empty format.
            BitmapInfoHeader header;
            if (mediaType.FormatType == DirectShowGuids.VideoInfo)
                header = ((VideoInfoHeader)Marshal.PtrToStructure(mediaType.FormatPtr, typeof(VideoInfoHeader))).BmiHeader;
            else if (mediaType.FormatType == DirectShowGuids.VideoInfo2)
                header = ((VideoInfoHeader2)Marshal.PtrToStructure(mediaType.FormatPtr, typeof(VideoInfoHeader2))).BmiHeader;
            else
                return;

            _width = header.Width;
            // Kept as the device gives it (negative for top-down rows), so it can be compared
            // with the device's own formats.
            _height = header.Height;
            _bitsPerPixel = header.BitCount;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the image width, in pixels.
        /// </summary>
        public int Width
        {
            get
            {
                return _width;
            }
        }

        /// <summary>
        /// Gets the image height, in pixels; negative when the rows are stored top-down.
        /// </summary>
        public int Height
        {
            get
            {
                return _height;
            }
        }

        /// <summary>
        /// Gets the bits per pixel.
        /// </summary>
        public int BitsPerPixel
        {
            get
            {
                return _bitsPerPixel;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Determines whether the specified object is a format of the same size and bits per pixel.
        /// </summary>
        public override bool Equals(object obj)
        {
            ImageCaptureFormat format = obj as ImageCaptureFormat;
            if (format == null)
                return false;
            return format._width == _width && format._height == _height && format._bitsPerPixel == _bitsPerPixel;
        }

        /// <summary>
        /// Returns a hash code of the format.
        /// </summary>
        public override int GetHashCode()
        {
            return (_width * 31 + _height) * 31 + _bitsPerPixel;
        }

        #endregion

    }
}
