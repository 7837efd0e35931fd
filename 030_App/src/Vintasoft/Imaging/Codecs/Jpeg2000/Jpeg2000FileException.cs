using System;

namespace Vintasoft.Imaging.Codecs.Jpeg2000
{
    /// <summary>
    /// Represents an exception that is thrown when JPEG2000 file cannot be processed.
    /// </summary>
    public sealed class Jpeg2000FileException : ImageFileException
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Jpeg2000FileException"/> class.
        /// </summary>
        /// <param name="message">An error message that contains information about the exception.</param>
        internal Jpeg2000FileException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Jpeg2000FileException"/> class.
        /// </summary>
        /// <param name="message">An error message that contains information about the exception.</param>
        /// <param name="innerException">The exception that is the cause of the current exception.</param>
        internal Jpeg2000FileException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        #endregion
    }
}
