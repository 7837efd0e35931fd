using System;

namespace Vintasoft.Imaging
{
    /// <summary>
    /// Provides data for <b>ImageChanged</b> events.
    /// </summary>
    public sealed class ImageChangedEventArgs : EventArgs
    {
        #region Fields

        /// <summary>
        /// Set only by the constructor; there is no setter, so handlers cannot swap the image.
        /// </summary>
        VintasoftImage _image;
        #endregion



        #region Properties

        /// <summary>
        /// Gets the image.
        /// </summary>
        /// <value>The image.</value>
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
        /// Initializes a new instance of the <see cref="ImageChangedEventArgs"/> class.
        /// </summary>
        /// <param name="image">The image.</param>
        public ImageChangedEventArgs(VintasoftImage image)
        {
            // Stored as given, with no null check, so a null image reaches handlers unchanged.
            _image = image;
        }

        #endregion

    }
}
