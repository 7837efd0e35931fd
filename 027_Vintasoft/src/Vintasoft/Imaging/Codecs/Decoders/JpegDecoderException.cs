using System;

namespace Vintasoft.Imaging.Codecs.Decoders
{
    /// <summary>
    /// The exception that is thrown when decoding process of JPEG image has a fatal error. 
    /// </summary>
    public sealed class JpegDecoderException : DecoderException
    {

        #region Constructors

        /// <summary>
        /// For failures detected by the JPEG decoder itself, with no underlying exception.
        /// </summary>
        internal JpegDecoderException(String message)
            : base(message)
        {
        }

        internal JpegDecoderException(String message, Exception exception)
            : base(message, exception)
        {
        }

        #endregion
    }
}
