using System;

namespace Vintasoft.Imaging.ImageProcessing
{
    /// <summary>
    /// This event arguments provides an information about progress of image processing by <see cref="ImageProcessingCommand"/>.
    /// </summary>
    public sealed class ImageProcessingProgressEventArgs : ProgressEventArgs
    {
        #region Fields

        VintasoftImage _image;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the ImageProcessingProgressEventArgs class.
        /// </summary>
        /// <param name="image">Processed image.</param>
        /// <param name="progress">Progress of image processing in percents (0..100).</param>
        /// <param name="canCancel">This parameter determines whether it is possible to cancel performing of operation.</param>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// <b>progress</b> is less than zero or is greater than 100.
        /// </exception>
        internal ImageProcessingProgressEventArgs(VintasoftImage image, int progress, bool canCancel)
            : base(progress, canCancel)
        {
            // The base constructor checks that progress is in the range 0 to 100 before the image
            // is stored.
            _image = image;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets processed image.
        /// </summary>
        public VintasoftImage Image
        {
            get
            {
                return _image;
            }
        }

        #endregion
    }
}
