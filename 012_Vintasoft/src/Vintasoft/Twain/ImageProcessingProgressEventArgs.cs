using System;

namespace Vintasoft.Twain
{
    /// <summary>
    /// Represents the data for an ImageProcessingProgress event.
    /// </summary>
    public sealed class ImageProcessingProgressEventArgs : EventArgs
    {

        /// <summary>
        /// Action, progress and canCancel are fixed by the constructor and have no setters; only
        /// cancel can change afterwards.
        /// </summary>
        private ImageProcessingAction action;

        private int progress;

        private bool canCancel;

        /// <summary>
        /// Starts false, so processing goes on unless a handler sets Cancel to true.
        /// </summary>
        private bool cancel;



        /// <summary>
        /// Gets the action whose progress is changed.
        /// </summary>
        /// <value>The action whose progress is changed.</value>
        /// <remarks>
        /// The action can be get using <see cref="Action"/> property.
        /// </remarks>
        public ImageProcessingAction Action
        {
            get
            {
                return action;
            }
        }

        /// <summary>
        /// Gets the progress (in percents).
        /// </summary>
        /// <value>The progress (in percents).</value>
        /// <remarks>
        /// The progress can be get using <see cref="Progress"/> property.
        /// </remarks>
        public int Progress
        {
            get
            {
                // Returned exactly as passed to the constructor; nothing here keeps it within 0 to
                // 100.
                return progress;
            }
        }

        /// <summary>
        /// Gets a value indicating whether image processing can be cancelled.
        /// </summary>
        /// <value>
        /// <b>True</b> if image processing can be cancelled; otherwise, <b>false</b>.
        /// </value>
        /// <remarks>
        /// Indicates whether image processing can be cancelled.
        /// This value can be get using <see cref="CanCancel"/> property.
        /// </remarks>
        public bool CanCancel
        {
            get
            {
                // This class only reports the flag; the Cancel setter below accepts a value
                // whatever CanCancel says.
                return canCancel;
            }
        }


        /// <summary>
        /// Gets or sets a value indicating whether image processing must be cancelled.
        /// </summary>
        /// <value>
        /// <b>true</b> if image processing must be cancelled; otherwise, <b>false</b>.
        /// </value>
        /// <remarks>
        /// This value can be set or get using <see cref="Cancel"/> property.
        /// </remarks>
        public bool Cancel
        {
            get
            {
                return cancel;
            }
            set
            {
                // All handlers of one event share this instance, so a later handler can overwrite
                // the value set by an earlier one.
                cancel = value;
            }
        }




        /// <summary>
        /// Initializes a new instance of <b>ImageProcessingProgressEventArgs</b> class.
        /// </summary>
        /// <param name="action">The action whose progress is changed.</param>
        /// <param name="progress">The progress (in percent).</param>
        /// <param name="canCancel">A value indicating whether image processing can be cancelled.</param>
        /// <remarks>
        /// When you create an instance of <b>ImageProcessingProgressEventArgs</b> class,
        /// new instance is initialized by specified action, progress and value
        /// indicating whether image processing can be cancelled.
        /// To get action, use <see cref="Action"/> property.
        /// To get progress, use <see cref="Progress"/> property.
        /// To get value indicating whether image processing can be cancelled,
        /// use <see cref="CanCancel"/> property.
        /// </remarks>
        public ImageProcessingProgressEventArgs(ImageProcessingAction action, int progress, bool canCancel)
        {
            this.action = action;
            this.progress = progress;
            // Stored as given; the constructor does not validate progress.
            this.canCancel = canCancel;
        }
    }
}
