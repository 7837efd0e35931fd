using System;
using System.Runtime.Serialization;

using Vintasoft.Imaging.Codecs.Decoders;

using App.Resources;

namespace Vintasoft.Imaging.Codecs
{
    /// <summary>
    /// An exception that occurs during decoding JBIG2 (*.jb2) images.
    /// </summary>
    [Serializable]
    public class Jbig2DecoderException : DecoderException
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Jbig2DecoderException"/> class.
        /// </summary>
        public Jbig2DecoderException()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Jbig2DecoderException"/> class with a specified error message.
        /// </summary>
        /// <param name="message">The message that describes this exception.</param>
        public Jbig2DecoderException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Jbig2DecoderException"/> class with a specified error message
        /// and a reference to the inner exception that is the cause of this exception.
        /// </summary>
        /// <param name="message">The message that describes this exception.</param>
        /// <param name="innerException">
        /// The exception that is the cause of the current exception.
        /// If the <paramref name="innerException"/> is not a <b>null</b> reference, the
        /// current exception is raised in a catch block that handles the inner exception.
        /// </param>
        public Jbig2DecoderException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Jbig2DecoderException"/> class by using serialization.
        /// </summary>
        /// <param name="info">
        /// The <see cref="SerializationInfo" /> that holds the serialized
        /// object data about the exception being thrown.
        /// </param>
        /// <param name="context">
        /// The <see cref="StreamingContext" /> that contains contextual information
        /// about the source or destination.
        /// </param>
        protected Jbig2DecoderException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Jbig2DecoderException"/> class.
        /// </summary>
        /// <param name="state">The exception state.</param>
        internal Jbig2DecoderException(Jbig2DecoderExceptionState state)
            : base(GetMessageByState(state))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Jbig2DecoderException"/> class.
        /// </summary>
        /// <param name="code">The error code of the segment decoding.</param>
        internal Jbig2DecoderException(LevelCode code)
            : base(code.ToString())
        {
        }

        #endregion



        #region Methods

        #region PRIVATE

        /// <summary>
        /// Returns an error message that corresponds to the specified state of exception.
        /// </summary>
        /// <param name="state">Internal state of the exception.</param>
        /// <returns>Formatted message.</returns>
        private static string GetMessageByState(Jbig2DecoderExceptionState state)
        {
            // The state is turned into a localized message here so callers only pass an enum
            // value; states without a resource entry still produce a message.
            switch (state)
            {
                // Raised when the file as a whole cannot be parsed.
                case Jbig2DecoderExceptionState.FileIsCorrupted:
                    return ResourceMessage.Jbig2DecoderExceptionFileIsCorrupted;

                // Raised by page decoding when any step other than an unsupported feature or a
                // licensing check fails.
                case Jbig2DecoderExceptionState.PageIsCorrupted:
                    return ResourceMessage.Jbig2DecoderExceptionPageIsCorrupted;

                // Raised when the header bytes do not match the JBIG2 file signature check.
                case Jbig2DecoderExceptionState.FileHeaderIsCorrupted:
                    return ResourceMessage.Jbig2DecoderExceptionFileHeaderIsCorrupted;
                    
                // Raised by the decoder when the file contains no pages.
                case Jbig2DecoderExceptionState.FileIsEmpty:
                    return ResourceMessage.Jbig2DecoderExceptionFileIsEmpty;

                // Unmapped states fall back to the enum member name, so adding a state never
                // yields an empty message.
                default:
                    return state.ToString();
            }
        }

        #endregion

        #endregion

    }
}
