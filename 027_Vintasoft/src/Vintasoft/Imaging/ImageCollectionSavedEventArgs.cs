using System;

namespace Vintasoft.Imaging
{
    /// <summary>
    /// Provides data for the event that occurs when an image collection has been saved.
    /// </summary>
    public sealed class ImageCollectionSavedEventArgs : EventArgs
    {
        ImageCollection _images;

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageCollectionSavedEventArgs"/> class.
        /// </summary>
        /// <param name="images">The saved images.</param>
        public ImageCollectionSavedEventArgs(ImageCollection images)
        {
            _images = images;
        }

        /// <summary>
        /// Gets the saved images.
        /// </summary>
        public ImageCollection Images
        {
            get { return _images; }
        }
    }
}
