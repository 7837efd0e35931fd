namespace Vintasoft.Imaging.Media
{
    using System;

    /// <summary>
    /// The exception that is thrown when a property of a DirectShow camera cannot be read or set.
    /// </summary>
    public class DirectShowCameraException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DirectShowCameraException"/> class.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public DirectShowCameraException(string message)
            : base(message)
        {
        }
    }
}
