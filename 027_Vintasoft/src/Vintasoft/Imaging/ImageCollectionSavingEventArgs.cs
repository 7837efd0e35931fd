using System;

namespace Vintasoft.Imaging
{
    /// <summary>
    /// Provides data for the image collection saving events.
    /// </summary>
    public sealed partial class ImageCollectionSavingEventArgs : EventArgs
    {

        #region Fields

        /// <summary>
        /// Indicates whether the saving operation must be canceled.
        /// </summary>
        bool cancel;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageCollectionSavingEventArgs"/> class.
        /// </summary>
        public ImageCollectionSavingEventArgs()
        {

        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether saving must be canceled.
        /// </summary>
        /// <value>
        /// <b>True</b> to cancel saving; otherwise, <b>false</b>.
        /// </value>
        public bool Cancel
        {
            get
            {
                return cancel;
            }
            // A plain field with no notification. When one instance goes to several handlers, a
            // later handler can overwrite an earlier handler's value, and the default is false.
            set
            {
                cancel = value;
            }
        }

        #endregion

    }
}
