namespace Vintasoft.Twain.ImageProcessing
{
    /// <summary>
    /// Provides a data for events that notify about progress of acquired image processing.
    /// </summary>
    public sealed class AcquiredImageProcessingProgressEventArgs : System.EventArgs
    {
        #region Fields

        /// <summary>
        /// Action, progress and canCancel are fixed at construction; only the cancel flag is
        /// writable.
        /// </summary>
        AcquiredImageProcessingAction _action;
        /// <summary>
        /// Stored exactly as given; no range check keeps it within 0..100.
        /// </summary>
        int _progress;
        bool _canCancel;
        /// <summary>
        /// Starts false and is the only value a handler may change.
        /// </summary>
        bool _cancel;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AcquiredImageProcessingProgressEventArgs"/> class.
        /// </summary>
        /// <param name="action">The action.</param>
        /// <param name="progress">The progress (in percent).</param>
        /// <param name="canCancel">A value indicating whether processing can be canceled.</param>
        public AcquiredImageProcessingProgressEventArgs(AcquiredImageProcessingAction action, int progress, bool canCancel)
        {
            _action = action;
            _progress = progress;
            // canCancel only reports whether processing can be canceled; nothing here stops Cancel
            // from being set when it is false.
            _canCancel = canCancel;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the action.
        /// </summary>
        /// <value>A <b>AcquiredImageProcessingAction</b> enumeration value, which defines the action.</value>
        public AcquiredImageProcessingAction Action
        {
            get
            {
                return _action;
            }
        }
        
        /// <summary>
        /// Gets progress (in percent).
        /// </summary>
        public int Progress
        {
            get
            {
                return _progress;
            }
        }

        /// <summary>
        /// Gets a value indicating whether acquired image processing can be canceled.
        /// </summary>
        public bool CanCancel
        {
            get
            {
                return _canCancel;
            }
        }

        /// <summary>
        /// Gets or sets the value indicates whether acquired image processing should be canceled.
        /// </summary>
        /// <value>If <see langword="true"/> processing should be canceled.</value>
        public bool Cancel
        {
            get
            {
                return _cancel;
            }
            // Any handler may overwrite a value set by an earlier handler.
            set
            {
                _cancel = value;
            }
        }

        #endregion

    }
}
