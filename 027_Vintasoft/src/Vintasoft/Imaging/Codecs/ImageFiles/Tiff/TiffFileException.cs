using System;

namespace Vintasoft.Imaging.Codecs.ImageFiles.Tiff
{
    /// <summary>
    /// An exception that reports the errors related to the TIFF file.
    /// </summary>
    [Serializable()]
        public sealed class TiffFileException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TiffFileException"/> class.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public 
            TiffFileException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TiffFileException"/> class.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="innerException">
        /// The exception that is the cause of the current exception. If the innerException parameter
        /// is not null, the current exception is raised in a catch block that handles the inner exception.
        /// </param>
        public 
            TiffFileException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
