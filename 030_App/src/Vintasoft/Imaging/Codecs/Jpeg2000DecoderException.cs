using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Vintasoft.Imaging.Codecs.Decoders;

namespace Vintasoft.Imaging.Codecs
{
    /// <summary>
    /// Represents an exception that is thrown by the <see cref="Jpeg2000Decoder"/> class.
    /// </summary>
    /// <seealso cref="DecoderException"/>
    public class Jpeg2000DecoderException : DecoderException
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Jpeg2000DecoderException"/> class.
        /// </summary>
        public Jpeg2000DecoderException()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Jpeg2000DecoderException"/> class.
        /// </summary>
        /// <param name="message">An error message that contains information about the exception.</param>
        public Jpeg2000DecoderException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Jpeg2000DecoderException"/> class.
        /// </summary>
        /// <param name="info">The object that holds the serialized object data.</param>
        /// <param name="context">The contextual information about the source or destination.</param>
        protected Jpeg2000DecoderException(SerializationInfo info, StreamingContext context)
            : base(info, context) 
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Jpeg2000DecoderException"/> class.
        /// </summary>
        /// <param name="message">An error message that contains information about the exception.</param>
        /// <param name="innerException">The exception that is the cause of the current exception. </param>
        public Jpeg2000DecoderException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
        #endregion

    }
}
