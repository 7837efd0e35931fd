using System;

namespace Vintasoft.Imaging.Codecs.Decoders
{
    /// <summary>
    /// The exception that is thrown when decoding process of BMP image has a fatal error. 
    /// </summary>
    public sealed class BmpDecoderException : DecoderException
    {

        #region Constructors

        /// <summary>
        /// Wraps a lower-level failure, taking its message and keeping it as the inner exception.
        /// Throws if exception is null.
        /// </summary>
        internal BmpDecoderException(Exception exception)
            : base(exception.Message, exception)
        {
        }

        #endregion

    }
}
