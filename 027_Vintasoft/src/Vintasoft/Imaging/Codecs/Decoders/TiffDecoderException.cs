namespace Vintasoft.Imaging.Codecs.Decoders
{
    /// <summary>
    /// Represents an error that occurs while decoding a TIFF file.
    /// </summary>
    public sealed class TiffDecoderException : DecoderException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TiffDecoderException"/> class.
        /// </summary>
        /// <param name="message">The error message.</param>
        internal TiffDecoderException(string message)
            : base(message)
        {
        }
    }
}
