using System;

namespace Vintasoft.Imaging.Metadata
{
    /// <summary>
    /// The exception that is thrown when a metadata exception occurs.
    /// </summary>
    public class MetadataException : Exception
    {
        #region Contructor

        /// <summary>
        /// Initializes a new instance of the <see cref="MetadataException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public MetadataException(string message)
            : base(message)
        {
        }

        #endregion
    }
}
