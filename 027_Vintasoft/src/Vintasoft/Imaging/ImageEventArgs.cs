namespace Vintasoft.Imaging
{
    using System;

    /// <summary>
    /// Represents image event data, for events that are caused by image.
    /// </summary>
    public class ImageEventArgs : EventArgs
    {
        #region Fields

        VintasoftImage _image;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageEventArgs" /> class.
        /// </summary>
        /// <param name="image">The image that caused this event.</param>
        public ImageEventArgs(VintasoftImage image)
        {
            // The image is stored as given; null is not rejected.
            _image = image;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets image, that caused this event.
        /// </summary>
        /// <value>The image, that caused this event.</value>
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
