namespace Vintasoft.Twain
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// The exception that is thrown when problems during the setting/getting device capability occur.
    /// </summary>
    public class TwainDeviceCapabilityException : TwainException
    {

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TwainDeviceCapabilityException"/> class.
        /// </summary>
        public TwainDeviceCapabilityException()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TwainDeviceCapabilityException"/> class.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public TwainDeviceCapabilityException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TwainDeviceCapabilityException"/> class.
        /// </summary>
        /// <param name="info">Serialized information about the exception.</param>
        /// <param name="context">Context information.</param>
        protected TwainDeviceCapabilityException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TwainDeviceCapabilityException"/> class.
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception.</param>
        /// <param name="innerException">The exception that is the cause of the current exception.</param>
        public TwainDeviceCapabilityException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        #endregion

    }
}
