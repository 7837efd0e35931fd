using System;

namespace Vintasoft.Imaging.Processing
{
    /// <summary>
    /// Result of a trigger that was activated, with the severity of the trigger.
    /// </summary>
    public class TriggerActivationResult : ProcessingResult
    {
        /// <summary>
        /// The severity of the trigger.
        /// </summary>
        TriggerSeverity _severity;

        /// <summary>
        /// Initializes a new instance of the <see cref="TriggerActivationResult"/> class.
        /// </summary>
        /// <param name="trigger">The activated trigger.</param>
        /// <param name="target">The target on which the trigger was activated.</param>
        /// <param name="severity">The severity of the trigger.</param>
        public TriggerActivationResult(IProcessingCommandInfo trigger, object target, TriggerSeverity severity)
            : base(trigger, target)
        {
            _severity = severity;
        }

        /// <summary>
        /// Gets the severity of the trigger.
        /// </summary>
        public TriggerSeverity Severity
        {
            get
            {
                return _severity;
            }
        }
    }

    /// <summary>
    /// Provides data for the <see cref="ProcessingState.TriggerActivated"/> event.
    /// </summary>
    public class TriggerActivatedEventArgs : EventArgs
    {
        /// <summary>
        /// The activation result.
        /// </summary>
        TriggerActivationResult _result;

        /// <summary>
        /// Initializes a new instance of the <see cref="TriggerActivatedEventArgs"/> class.
        /// </summary>
        /// <param name="result">The activation result.</param>
        public TriggerActivatedEventArgs(TriggerActivationResult result)
        {
            _result = result;
        }

        /// <summary>
        /// Gets the activation result.
        /// </summary>
        public TriggerActivationResult Result
        {
            get
            {
                return _result;
            }
        }
    }

    /// <summary>
    /// The exception that stops processing when an important trigger was activated and
    /// <see cref="ProcessingState.ThrowTriggerActivatedException"/> is set.
    /// </summary>
    public class TriggerActivationException : Exception
    {
        /// <summary>
        /// The activation result.
        /// </summary>
        TriggerActivationResult _result;

        /// <summary>
        /// Initializes a new instance of the <see cref="TriggerActivationException"/> class.
        /// </summary>
        /// <param name="result">The activation result.</param>
        public TriggerActivationException(TriggerActivationResult result)
            : base(result.Description)
        {
            _result = result;
        }

        /// <summary>
        /// Gets the activation result.
        /// </summary>
        public TriggerActivationResult Result
        {
            get
            {
                return _result;
            }
        }
    }
}
