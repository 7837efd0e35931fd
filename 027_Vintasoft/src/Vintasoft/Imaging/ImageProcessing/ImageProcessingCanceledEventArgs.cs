using System;

namespace Vintasoft.Imaging.ImageProcessing
{
    /// <summary>
    /// This event arguments provides an information about canceling of image processing by <see cref="ImageProcessingCommand"/>.
    /// </summary>
    public sealed class ImageProcessingCanceledEventArgs : EventArgs
    {
        #region Fields

        VintasoftImage _image;

        #endregion



        #region Properties

        /// <summary>
        /// Gets a processed image.
        /// </summary>
        public VintasoftImage Image
        {
            get
            {
                return _image;
            }
        }

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the ImageProcessingCanceledEventArgs class.
        /// </summary>
        /// <param name="image">Processed image.</param>
        internal ImageProcessingCanceledEventArgs(VintasoftImage image)
        {
            // The image may be null; it is stored as given.
            _image = image;
        }

        #endregion
    }
}
