using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Vintasoft.Imaging.Codecs.Encoders;


namespace Vintasoft.Imaging.Codecs
{
    /// <summary>
    /// Represents an exception that encoder can throw.
    /// </summary>
    /// <seealso cref="EncoderException"/>
    public class Jpeg2000EncoderException : EncoderException
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="Jpeg2000EncoderException"/> class.
        /// </summary>
        public Jpeg2000EncoderException()
            : base() 
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="Jpeg2000EncoderException"/> class.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public Jpeg2000EncoderException(string message)
            : base(message) 
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="Jpeg2000EncoderException"/> class.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="innerException">The exception that is the cause of the current exception. </param>
        public Jpeg2000EncoderException(string message, Exception innerException)
            : base(message, innerException) 
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="Jpeg2000EncoderException"/> class.
        /// </summary>
        /// <param name="info">The object that holds the serialized object data.</param>
        /// <param name="context">The contextual information about the source or destination.</param>
        protected Jpeg2000EncoderException(SerializationInfo info, StreamingContext context)
            : base(info, context) 
        {
        }
        #endregion

    }
}
