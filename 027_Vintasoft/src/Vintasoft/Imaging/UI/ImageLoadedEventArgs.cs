using System;

namespace Vintasoft.Imaging.UI
{
    /// <summary>
    /// Provides data for the event raised when a viewer has loaded an image.
    /// </summary>
    public class ImageLoadedEventArgs : EventArgs
    {
        VintasoftImage _image;

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageLoadedEventArgs"/> class.
        /// </summary>
        /// <param name="image">The loaded image.</param>
        public ImageLoadedEventArgs(VintasoftImage image)
        {
            _image = image;
        }
    }
}
