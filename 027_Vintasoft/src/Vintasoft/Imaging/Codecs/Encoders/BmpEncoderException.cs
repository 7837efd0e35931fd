namespace Vintasoft.Imaging.Codecs.Encoders
{
    /// <summary>
    /// An exception that is thrown when encoder cannot write the BMP format.
    /// </summary>
    public sealed class BmpEncoderException : EncoderException
    {
        /// <summary>
        /// Initializes a new instance of <see cref="BmpEncoderException"/> class.
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception.</param>
        internal BmpEncoderException(string message)
            : base(message)
        {
        }
    }
}
