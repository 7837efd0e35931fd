using System;

namespace ContentWriters
{
    /// <summary>
    /// The exception that is thrown when image data cannot be encoded.
    /// </summary>
    internal class ImageEncodingException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ImageEncodingException"/> class.
        /// </summary>
        /// <param name="message">The error message.</param>
        internal ImageEncodingException(string message)
            : base(message)
        {
        }
    }
}
