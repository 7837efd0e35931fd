namespace Vintasoft.Twain.ImageProcessing
{
    /// <summary>
    /// Provides a data for events that occur before processing of the acquired image.
    /// </summary>
    public sealed class AcquiredImageProcessingEventArgs : System.EventArgs
    {
        #region Fields

        /// <summary>
        /// The action is fixed at construction.
        /// </summary>
        AcquiredImageProcessingAction _action;
        /// <summary>
        /// Starts false; a handler sets it to true to request cancellation.
        /// </summary>
        bool _cancel;

        #endregion

        #region Constructors
        
        /// <summary>
        /// Initializes a new instance of the <see cref="AcquiredImageProcessingEventArgs"/> class.
        /// </summary>
        /// <param name="action">The action.</param>
        public AcquiredImageProcessingEventArgs(AcquiredImageProcessingAction action)
        {
            // Cancel is left false until a handler sets it.
            _action = action;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the action.
        /// </summary>
        /// <value>A <b>AcquiredImageProcessingAction</b> enumeration value,
        /// which defines the action.</value>
        public AcquiredImageProcessingAction Action
        {
            get
            {
                return _action;
            }
        }

        /// <summary>
        /// Gets or sets the value indicates whether acquired image processing should be canceled.
        /// </summary>
        public bool Cancel
        {
            get
            {
                return _cancel;
            }
            // The raising code reads this value after handlers return.
            set
            {
                _cancel = value;
            }
        }

        #endregion

    }
}
