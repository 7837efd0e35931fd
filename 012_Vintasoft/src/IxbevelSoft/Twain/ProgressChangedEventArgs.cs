using System;

namespace IxbevelSoft.Twain
{
    /// <summary>
    /// Provides data for the ProgressChanged event.
    /// </summary>
    public sealed class ProgressChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Only _interrupt can change after construction; the other fields are fixed by the
        /// constructor.
        /// </summary>
        private Action _action;
        private float _percent;
        /// <summary>
        /// Not set by the constructor, so every instance starts with false until a handler sets it.
        /// </summary>
        private bool _interrupt;
        private bool _canInterrupt;


        
        /// <summary>
        /// Initializes a new instance of the <see cref="IxbevelSoft.Twain.ProgressChangedEventArgs"/> class.
        /// </summary>
        /// <param name="action">The action that is taking place.</param>
        /// <param name="percent">The percent completed.</param>
        /// <param name="canInterrupt">A value indicating whether the operation can be interrupted.</param>
        public ProgressChangedEventArgs(Action action, float percent, bool canInterrupt)
        {
            _action = action;
            // Stored as given, with no range check or clamping.
            _percent = percent;
            _canInterrupt = canInterrupt;
        }

        /// <summary>
        /// Gets the action that is taking place.
        /// </summary>
        public Action Action
        {
            get { return _action; }
        }

        /// <summary>
        /// Gets the percent completed.
        /// </summary>
        public float PercentComplete
        {
            get { return _percent; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to interrupt the current action.
        /// </summary>
        /// <remarks>
        /// <para>
        /// You can set the <see cref="P:IxbevelSoft.Twain.ProgressChangedEventArgs.Interrupt"/> property
        /// in the event handler to stop the current action.
        /// </para>
        /// </remarks>
        public bool Interrupt
        {
            get { return _interrupt; }
            // The setter does not check CanInterrupt, so true can be stored even when the action
            // cannot be stopped.
            set { _interrupt = value; }
        }

        /// <summary>
        /// Gets a value indicating whether the action can be interrupted.
        /// </summary>
        public bool CanInterrupt
        {
            get { return _canInterrupt; }
        }
    
    }
}
