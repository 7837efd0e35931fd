using System;
using System.IO;

using Vintasoft.Imaging.Codecs;
using Vintasoft.Imaging.Codecs.Decoders;
using Vintasoft.Imaging.Codecs.Encoders;

namespace ColorConversion
{
    /// <summary>
    /// Represents the codec of JPEG-LS images. It creates a <see cref="JpegLsDecoder"/>; it has no encoder.
    /// </summary>
    sealed class JpegLsCodec : Codec
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="JpegLsCodec"/> class.
        /// </summary>
        internal JpegLsCodec()
            : base(string.Empty, new string[0])
        {
        }

        public override bool CanCreateDecoder
        {
            get { return true; }
        }

        public override bool CanCreateEncoder
        {
            get { return false; }
        }

        public override DecoderBase CreateDecoder(Stream stream)
        {
            return new JpegLsDecoder(stream);
        }

        public override DecoderBase CreateDecoder()
        {
            return new JpegLsDecoder();
        }

        public override EncoderBase CreateEncoder()
        {
            throw new NotSupportedException();
        }
    }
}
