using System;

namespace Vintasoft.Imaging.Codecs.Decoders
{
    /// <summary>
    /// The exception that is thrown when decoding process of PNG image has a fatal error. 
    /// </summary>
    public sealed class PngDecoderException : DecoderException
    {

        #region Constructors

        /// <summary>
        /// Wraps a lower-level failure, taking its message; a null exception throws.
        /// </summary>
        internal PngDecoderException(Exception exception)
            : base(exception.Message, exception)
        {
        }

        #endregion
    }
}
