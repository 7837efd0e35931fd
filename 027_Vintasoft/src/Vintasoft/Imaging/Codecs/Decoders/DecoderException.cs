using System;
using System.Runtime.Serialization;

namespace Vintasoft.Imaging.Codecs.Decoders
{
    /// <summary>
    /// The exception that is thrown when image decoding process has a fatal error. 
    /// </summary>
    [Serializable]
    public class DecoderException : Exception
    {

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DecoderException"/> class.
        /// </summary>
        public DecoderException()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DecoderException"/> class.
        /// </summary>
        /// <param name="message">String that contains message.</param>
        public DecoderException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DecoderException"/> class.
        /// </summary>
        /// <param name="info">Object of <see cref="System.Runtime.Serialization.SerializationInfo"/> class.</param>
        /// <param name="context">Object of <see cref="System.Runtime.Serialization.StreamingContext"/> structure.</param>
        protected DecoderException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DecoderException"/> class.
        /// </summary>
        /// <param name="message">String that contains message.</param>
        /// <param name="innerException">The inner exception.</param>
        public DecoderException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        #endregion



    }
}
