using System.Drawing;
using App.Strings;

namespace Vintasoft.Barcode
{
    /// <summary>
    /// Contains an information about image that is embedded to PDF document.
    /// </summary>
    public sealed class PdfImageInfo
    {

        #region Fields

        ImageObject _xObject;
        int _pageNumber;
        string _name;

        #endregion



        #region Constructors

        internal PdfImageInfo(int pageNumber, string name, ImageObject xObject)
        {
            _xObject = xObject;
            _pageNumber = pageNumber;
            _name = name;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the width of the image in pixels.
        /// </summary>
        public int Width
        {
            get { return _xObject.ReadWidth(); }
        }

        /// <summary>
        /// Gets the height of the image in pixels.
        /// </summary>
        public int Height
        {
            get { return _xObject.ReadHeight(); }
        }

        /// <summary>
        /// Gets the number of bits per pixel.
        /// </summary>
        public int BitsPerPixel
        {
            // BitsPerPixel returns the result of GetStride on the image object.
            get { return _xObject.GetStride(); }
        }

        /// <summary>
        /// Gets the index of the page, in which image is placed.
        /// </summary>
        public int PageNumber
        {
            get { return _pageNumber; }
        }

        /// <summary>
        /// Gets the name of the image.
        /// </summary>
        public string Name
        {
            get { return _name; }
        }

        /// <summary>
        /// Gets the compression type of the image.
        /// </summary>
        public PdfCompression Compression
        {
            get { return _xObject.GetCompression(); }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Gets an image.
        /// </summary>
        public Image GetImage()
        {
            // Each call converts the image again and returns a new Image.
            return _xObject.ToBitmap();
        }

        #endregion

    }
}
