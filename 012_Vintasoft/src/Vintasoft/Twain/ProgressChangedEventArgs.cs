using System;

namespace Vintasoft.Twain
{
    /// <summary>
    /// Provides data for the <see cref="Twain.ProgressStatus.ProgressChanged"/> event.
    /// </summary>
    public sealed class ProgressChangedEventArgs : EventArgs
    {

        /// <summary>
        /// These values are fixed by the constructor; only _interrupt can change after
        /// construction.
        /// </summary>
        Action _action;
        float _percent;
        /// <summary>
        /// _interrupt starts false and is changed only through the Interrupt setter, so a handler
        /// that does nothing leaves the operation running.
        /// </summary>
        bool _interrupt;
        bool _canInterrupt;

        /// <summary>
        /// Initializes a new instance of the <see cref="Twain.ProgressChangedEventArgs"/> class.
        /// </summary>
        /// <param name="action">Action.</param>
        /// <param name="percent">A value that indicates percent of operation completing.</param>
        /// <param name="canInterrupt">A value that indicates whether it is possible to interrupt the current operation.</param>
        public ProgressChangedEventArgs(Action action, float percent, bool canInterrupt)
        {
            _action = action;
            _percent = percent;
            // Interrupt is not initialized here, so every new instance asks for no interruption.
            _canInterrupt = canInterrupt;
        }

        /// <summary>
        /// Gets an <see cref="Twain.Action"/> value that indicates action. 
        /// </summary>
        /// <value>The action proceeding now.</value>
        public Action Action
        {
            get
            {
                return _action;
            }
        }

        /// <summary>
        /// Gets a value that indicates percent of operation completing. 
        /// </summary>
        /// <value>Percent of operation completing.</value>
        public float PercentComplete
        {
            get
            {
                // The value is returned exactly as passed in; no range is enforced, so it is not
                // clamped to 0 to 100.
                return _percent;
            }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether DataSource must interrupt the current operation. 
        /// </summary>
        /// <value><b>True</b> if it is necessary to interrupt the current operation; otherwise, <b>false</b>.</value>
        public bool Interrupt 
        {
            get
            {
                return _interrupt;
            }
            // The setter accepts true even when CanInterrupt is false; this class does not check
            // the two against each other.
            set
            {
                _interrupt = value;
            }
        }

        /// <summary>
        /// Gets a value that indicates whether it is possible to interrupt the current operation. 
        /// </summary>
        /// <value>
        ///     <b>True</b> if it is possible to interrupt the current operation; otherwise, <b>false</b>.
        /// </value>
        public bool CanInterrupt
        {
            get
            {
                return _canInterrupt;
            }
        }
    }    
}
