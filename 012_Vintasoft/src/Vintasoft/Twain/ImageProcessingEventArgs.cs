using System;

namespace Vintasoft.Twain
{
    /// <summary>
    /// Represents the data for an ImageProcessing event.
    /// </summary>
    public sealed class ImageProcessingEventArgs : EventArgs
    {

        /// <summary>
        /// Action is fixed by the constructor; only Cancel can change after the event is raised.
        /// </summary>
        private ImageProcessingAction action;

        /// <summary>
        /// Starts false, so the action runs unless a handler sets Cancel to true before the event
        /// returns.
        /// </summary>
        private bool cancel;



        /// <summary>
        /// Gets the action which will be executed.
        /// </summary>
        /// <value>The action which will be executed.</value>
        /// <remarks>
        /// The action which will be executed can be get using <see cref="Action"/> property.
        /// </remarks>
        public ImageProcessingAction Action
        {
            get
            {
                return action;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the action executing is canceled.
        /// </summary>
        /// <value>
        /// <b>true</b> if the action executing must be canceled; otherwise, <b>false</b>.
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
                // Every handler of the event sees the same instance; the last assignment wins.
                cancel = value;
            }
        }



        /// <summary>
        /// Initializes a new instance of the <see cref="ImageProcessingEventArgs"/> class.
        /// </summary>
        /// <param name="action">The action which will be executed.</param>
        /// <remarks>
        /// When you create an instance of <b>ImageProcessingEventArgs</b> class,
        /// new instance is initialized by specified action. To get the action
        /// which will be executed, use the <see cref="Action"/> property.
        /// To cancel the action executing use the <see cref="Cancel"/> property.
        /// </remarks>
        public ImageProcessingEventArgs(ImageProcessingAction action)
        {
            // The action is stored as given, with no check.
            this.action = action;
        }
    }
}
