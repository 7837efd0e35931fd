namespace Vintasoft.Imaging.Codecs.Encoders
{
    /// <summary>
    /// An exception that is thrown when encoder cannot write the JPEG format.
    /// </summary>
    public sealed class JpegEncoderException : EncoderException
    {
        /// <summary>
        /// Initializes a new instance of <see cref="JpegEncoderException"/> class.
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception.</param>
        internal JpegEncoderException(string message)
            : base(message)
        {
        }
    }
}
