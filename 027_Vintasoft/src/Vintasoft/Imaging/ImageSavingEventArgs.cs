namespace Vintasoft.Imaging
{
    /// <summary>
    /// Represents image event data, for events that are caused by image saving operation.
    /// </summary>
    public sealed partial class ImageSavingEventArgs : ImageEventArgs
    {
        #region Fields

        /// <summary>
        /// Defaults to false, so saving goes ahead unless a handler sets Cancel to true.
        /// </summary>
        bool _cancel;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageSavingEventArgs"/> class.
        /// </summary>
        /// <param name="image">The image that caused this event.</param>
        public ImageSavingEventArgs(VintasoftImage image)
            : base(image)
        {
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether image saving operation should be canceled.
        /// </summary>
        /// <value>
        /// True if image saving operation should be canceled; otherwise, false. The default value is false.
        /// </value>
        public bool Cancel
        {
            get
            {
                return _cancel; 
            }
            set 
            {
                // Handlers share one args object, so a later handler can undo an earlier handler's
                // cancel.
                _cancel = value; 
            }
        }

        #endregion

    }
}
