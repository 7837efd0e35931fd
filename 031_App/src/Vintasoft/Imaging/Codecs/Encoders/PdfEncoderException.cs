using System;

namespace Vintasoft.Imaging.Codecs.Encoders
{
    /// <summary>
    /// The exception that is thrown when the <see cref="PdfEncoder"/> cannot save images.
    /// </summary>
    [Serializable]
    public class PdfEncoderException : EncoderException
    {

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfEncoderException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public PdfEncoderException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfEncoderException"/> class.
        /// </summary>
        /// <param name="innerException">The exception that caused this exception.</param>
        public PdfEncoderException(Exception innerException)
            : base(innerException.Message, innerException)
        {
        }

        #endregion

    }
}
