using System;

namespace Vintasoft.Twain
{
    /// <summary>
    /// Represents the data for an ImageProcessed event.
    /// </summary>
    public sealed class ImageProcessedEventArgs : EventArgs
    {

        /// <summary>
        /// Set once by the constructor and read-only afterwards; this event reports a finished
        /// action, so it carries no Cancel flag.
        /// </summary>
        private ImageProcessingAction action;


        /// <summary>
        /// Gets the action which was just executed.
        /// </summary>
        /// <value>The action which was just executed.</value>
        /// <remarks>
        /// The action which was just executed can be get using <see cref="Action"/> property.
        /// </remarks>
        public ImageProcessingAction Action
        {
            get
            {
                return action;
            }
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="ImageProcessedEventArgs"/> class.
        /// </summary>
        /// <param name="action">The action which was just executed.</param>
        /// <remarks>
        /// When you create an instance of <b>ImageProcessedEventArgs</b> class,
        /// new instance is initialized by specified action. To get the action
        /// which was just executed, use the <see cref="Action"/> property.
        /// </remarks>
        public ImageProcessedEventArgs(ImageProcessingAction action)
        {
            // The action is stored as given, with no check.
            this.action = action;
        }
    }
}
