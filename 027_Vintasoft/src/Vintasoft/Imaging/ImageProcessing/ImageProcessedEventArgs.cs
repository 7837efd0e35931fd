using System;

namespace Vintasoft.Imaging.ImageProcessing
{
    /// <summary>
    /// This event arguments provides an information about processed image.
    /// </summary>
    public sealed class ImageProcessedEventArgs : EventArgs
    {

        #region Fields

        VintasoftImage _image;

        /// <summary>
        /// Stays false when the one-argument constructor is used.
        /// </summary>
        bool _isImageChanged;

        #endregion



        #region Properties

        /// <summary>
        /// Gets processed image.
        /// </summary>
        internal VintasoftImage GetImage()
        {
            return _image;
        }

        /// <summary>
        /// Gets a value indicating whether image is changed during operation.
        /// </summary>
        public bool IsImageChanged
        {
            get
            {
                return _isImageChanged;
            }
        }

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the ImageProcessedEventArgs class.
        /// </summary>
        /// <param name="image">Processed image.</param>
        internal ImageProcessedEventArgs(VintasoftImage image)
        {
            // With this overload IsImageChanged reports false.
            _image = image;
        }

        /// <summary>
        /// Initializes a new instance of the ImageProcessedEventArgs class.
        /// </summary>
        /// <param name="image">Processed image.</param>
        /// <param name="isImageModified">Determines whether image is modified.</param>
        internal ImageProcessedEventArgs(VintasoftImage image, bool isImageModified)
        {
            _image = image;
            _isImageChanged = isImageModified;
        }

        #endregion
    }
}
