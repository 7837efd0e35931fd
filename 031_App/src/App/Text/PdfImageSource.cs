using System;
using System.IO;
using Vintasoft.Imaging.ColorManagement;
using Vintasoft.Imaging.Pdf;

namespace App.Text
{
    /// <summary>
    /// Source of the compressed image data.
    /// </summary>
    internal sealed class PdfImageSource
    {
        #region Fields

        /// <summary>
        /// Document.
        /// </summary>
        PdfDocument _document;
        /// <summary>
        /// Image stream.
        /// </summary>
        Stream _imageStream;
        /// <summary>
        /// Position of image stream.
        /// </summary>
        int _imageStreamPosition;
        /// <summary>
        /// Length of image stream.
        /// </summary>
        int _imageStreamLength;
        /// <summary>
        /// Color management decoder settings.
        /// </summary>
        ColorManagementDecodeSettings _colorManagementDecodeSettings;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfImageSource"/> class.
        /// </summary>
        /// <param name="document">Document.</param>
        /// <param name="imageStreamPosition">Position of image stream.</param>
        /// <param name="imageStreamLength">Length of image stream.</param>
        internal PdfImageSource(PdfDocument document, int imageStreamPosition, int imageStreamLength)
        {
            // Only the document is required; the image stream stays null when the three-argument
            // constructor is used.
            if (document == null)
                throw new ArgumentNullException("document");

            _document = document;
            _imageStreamPosition = imageStreamPosition;
            _imageStreamLength = imageStreamLength;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfImageSource"/> class.
        /// </summary>
        /// <param name="document">Document.</param>
        /// <param name="imageStreamPosition">Position of image stream.</param>
        /// <param name="imageStreamLength">Length of image stream.</param>
        /// <param name="imageStream">Image stream.</param>
        internal PdfImageSource(PdfDocument document, int imageStreamPosition, int imageStreamLength, Stream imageStream)
            : this(document, imageStreamPosition, imageStreamLength)
        {
            // Stored by reference; this class never disposes it.
            _imageStream = imageStream;
        }

        #endregion



        #region Methods

        /// <summary>
        /// Gets the image stream.
        /// </summary>
        internal Stream GetStream()
        {
            return _imageStream;
        }

        /// <summary>
        /// Gets the first integer value of the source.
        /// </summary>
        internal int GetPageIndex()
        {
            // Returns the value passed as imageStreamPosition, so callers must pass the page index
            // in that argument.
            return _imageStreamPosition;
        }

        /// <summary>
        /// Gets the second integer value of the source.
        /// </summary>
        internal int GetObjectNumber()
        {
            // Returns the value passed as imageStreamLength, so callers must pass the object
            // number in that argument.
            return _imageStreamLength;
        }

        #endregion
    }
}
