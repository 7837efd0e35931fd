using System;

namespace IxbevelSoft.Twain
{
    /// <summary>
    /// Contains event values for ProgressEvent event of IxbevelSoftTwain class.
    /// </summary>
    public class ProgressEventArgs : EventArgs
    {
        /// <summary>
        /// The three values passed to the constructor are fixed for the life of the instance. Only
        /// interrupt can change afterwards.
        /// </summary>
        Action twainAction;	// action value.
        float percentComplete;	// percent value.
        /// <summary>
        /// This is the only value that flows back from handlers to the code raising the event. It
        /// starts false, so no stop is requested unless a handler sets it.
        /// </summary>
        bool interrupt;	// input
        /// <summary>
        /// This is supplied by the raiser and has no setter, so handlers can read it but cannot
        /// grant themselves the right to cancel.
        /// </summary>
        bool canInterrupt;	// out
      
        /// <summary>
        /// Initializes a new instance of the ProgressEventArgs class with the specified values.
        /// </summary>
        /// <param name="action">The action value.</param>
        /// <param name="percent">The percent value.</param>
        /// <param name="canInterrupt">Whether the current action may be cancelled.</param>
        public ProgressEventArgs(Action action, float percent, bool canInterrupt)
        {
            twainAction = action;
            // Stored exactly as passed, with no range check, so the value may fall outside 0 to
            // 100.
            percentComplete = percent;
            this.canInterrupt = canInterrupt;
        }


        /// <summary>
        /// Gets the current state of the TWAIN device.
        /// </summary>
        public Action Action
        {
            get
            {
                return twainAction;
            }
        }


        /// <summary>
        /// Gets the percent complete for the current state.
        /// </summary>
        public float PercentComplete
        {
            get
            {
                return percentComplete;
            }
        }


        /// <summary>
        /// Gets or sets a value indicating whether the operation should stop.
        /// </summary>
        public bool Interrupt
        {
            get
            {
                return interrupt;
            }
            // Several handlers share one instance, so a later handler can overwrite the value an
            // earlier one set. The last value written is the one left on the object.
            set
            {
                interrupt = value;
            }
        }


        /// <summary>
        /// Gets the value indicating whether the current action may be cancelled.
        /// </summary>
        public bool CanInterrupt
        {
            get
            {
                return canInterrupt;
            }
        }
    }
}
