using System;

namespace Vintasoft.Imaging.ImageProcessing
{
    /// <summary>
    /// This event arguments provides an information about image processed by <see cref="ImageProcessingCommand"/>.
    /// </summary>
    public sealed class ImageProcessingEventArgs : EventArgs
    {
        #region Fields

        VintasoftImage _image;

        bool _canCancel;
        bool _cancel;

        bool _isImageModified;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageProcessingEventArgs"/> class.
        /// </summary>
        /// <param name="image">Processed image.</param>
        /// <param name="canCancel">This parameter determines whether it is possible to cancel performing of operation.</param>
        internal ImageProcessingEventArgs(VintasoftImage image, bool canCancel)
        {
            _image = image;
            _canCancel = canCancel;
            // This constructor always reports the image as modified; use the three-argument
            // overload to say otherwise.
            this._isImageModified = true;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageProcessingEventArgs"/> class.
        /// </summary>
        /// <param name="image">Processed image.</param>
        /// <param name="canCancel">This parameter determines whether it is possible to cancel performing of operation.</param>
        /// <param name="isImageModified">Determines whether image is modified.</param>
        internal ImageProcessingEventArgs(VintasoftImage image, bool canCancel, bool isImageModified)
        {
            _image = image;
            _canCancel = canCancel;
            this._isImageModified = isImageModified;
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

        /// <summary>
        /// Gets a value indicating whether it is possible to cancel performing of operation.
        /// </summary>
        public bool CanCancel
        {
            get
            {
                return _canCancel;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether canceling of an operation is requested.
        /// </summary>
        public bool Cancel
        {
            get
            {
                return _cancel;
            }
            set
            {
                // Takes effect only if the raiser reads it back after the handler returns, and
                // only when CanCancel is true.
                _cancel = value;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Gets a value indicating whether image is modified.
        /// </summary>
        /// <returns><b>true</b> if image is modified; otherwise, <b>false</b>.</returns>
        internal bool GetCancelAllowed()
        {
            // Returns the image-modified flag given to the constructor, not the CanCancel value.
            return this._isImageModified;
        }

        #endregion
    }
}
