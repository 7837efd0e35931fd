using System;
using System.IO;

using Vintasoft.Imaging.Codecs;
using Vintasoft.Imaging.Codecs.Decoders;
using Vintasoft.Imaging.Codecs.Encoders;

namespace ColorConversion
{
    /// <summary>
    /// Represents the codec of JPEG-LS images. Its decoder waits for the JPEG-LS scan decoders
    /// (JpegLsScanDecoder, RunLengthScanDecoder, which are out of the build, issue 7), so the codec
    /// can create neither a decoder nor an encoder and <see cref="AvailableCodecs"/> does not add it.
    /// </summary>
    sealed class FormatCodec06 : Codec
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FormatCodec06"/> class.
        /// </summary>
        internal FormatCodec06()
            : base(string.Empty, new string[0])
        {
        }

        public override bool CanCreateDecoder
        {
            get { return false; }
        }

        public override bool CanCreateEncoder
        {
            get { return false; }
        }

        public override DecoderBase CreateDecoder(Stream stream)
        {
            throw new NotSupportedException();
        }

        public override DecoderBase CreateDecoder()
        {
            throw new NotSupportedException();
        }

        public override EncoderBase CreateEncoder()
        {
            throw new NotSupportedException();
        }
    }
}
