namespace Vintasoft.Twain.ImageProcessing
{
    /// <summary>
    /// Provides a data for events that occur after processing of the acquired image.
    /// </summary>
    public sealed class AcquiredImageProcessedEventArgs : System.EventArgs
    {
        #region Fields

        /// <summary>
        /// Set once in the constructor; the action cannot change afterwards.
        /// </summary>
        AcquiredImageProcessingAction _action;

        #endregion

        #region Constructors
        
        /// <summary>
        /// Initializes a new instance of the <see cref="AcquiredImageProcessedEventArgs"/> class.
        /// </summary>
        /// <param name="action">The action.</param>
        public AcquiredImageProcessedEventArgs(AcquiredImageProcessingAction action)
        {
            // The action is stored as given, without validation.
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

        #endregion

    }
}
