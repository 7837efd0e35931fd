using System;

namespace Vintasoft.Imaging {
    /// <summary>
    /// Provides a arguments for <b>Progress</b> event.
    /// </summary>
    public class ProgressEventArgs : EventArgs {
        /// <summary>
        /// The progress (0 - 100).
        /// </summary>
        int progress;

        /// <summary>
        /// The progress description.
        /// </summary>
        string description;

        /// <summary>
        /// If TRUE, then can cancel.
        /// </summary>
        bool canCancel;

        /// <summary>
        /// If TRUE, then operation is canceled.
        /// </summary>
        bool cancel;

        // --------  constructors -----------

        /// <summary>
        /// Initializes a new instance of the <see cref="ProgressEventArgs"/> class.
        /// </summary>
        /// <param name="progress">The progress.</param>
        public ProgressEventArgs(int progress)
            :
            this(progress, false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProgressEventArgs"/> class.
        /// </summary>
        /// <param name="progress">The progress.</param>
        /// <param name="canCancel">If it is set to <b>true</b>, then operation can be canceled.</param>
        public ProgressEventArgs(int progress, bool canCancel)
            :
            this(progress, canCancel, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProgressEventArgs"/> class.
        /// </summary>
        /// <param name="progress">The progress.</param>
        /// <param name="canCancel">If it is set to <b>true</b>, then operation can be canceled.</param>
        /// <param name="description">The progress description.</param>
        public ProgressEventArgs(int progress, bool canCancel, string description) {
            // The progress value is stored as given, with no range check; callers are expected to
            // pass 0 to 100, and SimpleProgressController only ever passes rounded values in that
            // range when stage weights sum to the stage count.
            this.progress = progress;
            this.canCancel = canCancel;
            // A null description is allowed and is what the shorter constructors pass, so handlers
            // must not assume text is present.
            this.description = description;
        }

        // --------   properties  -----------

        /// <summary>
        /// Gets the progress.
        /// </summary>
        public int Progress {
            get {
                return progress;
            }
        }

        /// <summary>
        /// Gets the description of current progress.
        /// </summary>
        public string Description {
            get {
                return description;
            }
        }

        /// <summary>
        /// Gets a value indicating whether operation can be canceled.
        /// </summary>
        public bool CanCancel {
            get {
                return canCancel;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether operation is canceled.
        /// </summary>
        public bool Cancel {
            // Cancel always starts false; a handler sets it to ask for cancellation, and the
            // controller reads it back only when CanCancel was true for this event.
            get {
                return cancel;
            }
            // Setting Cancel when CanCancel is false has no effect on SimpleProgressController,
            // which ignores the flag in that case.
            set {
                cancel = value;
            }
        }
    }
}
