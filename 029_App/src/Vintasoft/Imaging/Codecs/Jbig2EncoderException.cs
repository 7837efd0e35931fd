using System;

namespace Vintasoft.Imaging.Codecs
{
    /// <summary>
    /// An exception that occurs during encoding JBIG2 (*.jb2) images.
    /// </summary>
    [Serializable]
    public sealed class Jbig2EncoderException : EncoderException
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Jbig2EncoderException"/> class with a specified error message.
        /// </summary>
        /// <param name="message">The message that describes this exception.</param>
        internal Jbig2EncoderException(string message)
            : base(message)
        {
        }

        #endregion

    }
}
