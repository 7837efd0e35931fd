namespace Vintasoft.Imaging.Codecs.Encoders
{
    using System;
    
    /// <summary>
    /// Represents an exception that occur during image encoding.
    /// </summary>
    [Serializable]
    public class EncoderException : Exception
    {

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="EncoderException"/> class.
        /// </summary>
        public EncoderException()
            : base()
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="EncoderException"/> class.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public EncoderException(string message)
            : base(message)
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="EncoderException"/> class.
        /// </summary>
        /// <param name="info">The object that holds the serialized object data.</param>
        /// <param name="context">The contextual information about the source or destination.</param>
        protected EncoderException(
          System.Runtime.Serialization.SerializationInfo info,
          System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="EncoderException"/> class.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="innerException">The exception that is the cause of the current exception. If the innerException parameter is not a null reference, the current exception is raised in a catch block that handles the inner exception.</param>
        public EncoderException(string message, Exception innerException)
          : base(message, innerException)
        {
        }

        #endregion

    }
}
