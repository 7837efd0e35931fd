namespace Vintasoft.Imaging.Codecs
{
    /// <summary>
    /// Specifies the states of <see cref="Jbig2DecoderException"/>, each of which selects its message.
    /// </summary>
    internal enum Jbig2DecoderExceptionState
    {
        /// <summary>
        /// The file contains no pages.
        /// </summary>
        FileIsEmpty,
        /// <summary>
        /// The file header does not pass the signature check.
        /// </summary>
        FileHeaderIsCorrupted,
        /// <summary>
        /// The file as a whole cannot be parsed.
        /// </summary>
        FileIsCorrupted,
        /// <summary>
        /// A page cannot be decoded.
        /// </summary>
        PageIsCorrupted,
    }
}
