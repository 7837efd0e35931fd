using System;
using System.Drawing;

using Vintasoft.Imaging;

namespace Vintasoft.Imaging.ImageRendering
{
    /// <summary>
    /// Provides the arguments for the <see cref="DecoderBase.IntermediateImageReady"/> event.
    /// </summary>
    public class IntermediateImageReadyEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IntermediateImageReadyEventArgs"/> class.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <param name="changedRectOnSourceImage">The rectangle of changed area on source image.</param>
        public IntermediateImageReadyEventArgs(VintasoftImage image, Rectangle changedRectOnSourceImage)
            : this(image, changedRectOnSourceImage, changedRectOnSourceImage)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IntermediateImageReadyEventArgs"/> class.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <param name="changedRectOnSourceImage">The rectangle of changed area on source image.</param>
        /// <param name="changedRectOnImage">The rectangle of changed area on <paramref name="image"/>.</param>
        public IntermediateImageReadyEventArgs(VintasoftImage image, Rectangle changedRectOnSourceImage,
            Rectangle changedRectOnImage)
        {
            // The two-rectangle form allows the delivered image to be a scaled or cropped view.
            // The shorter constructor passes the same rectangle for both.
            _image = image;
            _changedRectOnSourceImage = changedRectOnSourceImage;
            _changedRectOnImage = changedRectOnImage;
        }

        private VintasoftImage _image;
        /// <summary>
        /// Gets the image.
        /// </summary>
        public VintasoftImage Image
        {
            get
            {
                return _image;
            }
        }

        private Rectangle _changedRectOnSourceImage;
        /// <summary>
        /// Gets the rectangle of changed area on source image.
        /// </summary>
        public Rectangle ChangedRectOnSourceImage
        {
            get
            {
                return _changedRectOnSourceImage;
            }
        }

        private Rectangle _changedRectOnImage;
        /// <summary>
        /// Gets the rectangle of changed area on <see cref="Image"/>.
        /// </summary>
        public Rectangle ChangedRectOnImage
        {
            get
            {
                return _changedRectOnImage;
            }
        }

        /// <summary>
        /// Defaults to false, so decoding continues unless a handler sets it.
        /// </summary>
        private bool _cancel = false;
        /// <summary>
        /// Gets or sets a value indicating whether the event must be canceled.
        /// </summary>
        /// <value>
        /// <b>True</b> if the event must be canceled; <b>false</b> if the event must not be canceled.
        /// </value>
        public bool Cancel
        {
            get
            {
                return _cancel;
            }
            set
            {
                _cancel = value;
            }
        }


    }
}
