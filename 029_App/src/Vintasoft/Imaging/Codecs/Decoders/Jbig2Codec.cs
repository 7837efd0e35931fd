using System.IO;

using Vintasoft.Imaging.Codecs.Encoders;

using App.Resources;

namespace Vintasoft.Imaging.Codecs.Decoders
{
    /// <summary>
    /// Codec of the JBIG2 files, to be registered with AvailableCodecs (the core finds the codecs of
    /// other assemblies by names that are hidden texts).
    /// </summary>
    public sealed class Jbig2Codec : Codec
    {
        public Jbig2Codec()
            : base(StringTable.DecodeString06(), new string[0])
        {
        }

        public override bool CanCreateDecoder
        {
            get { return true; }
        }

        public override bool CanCreateEncoder
        {
            get { return true; }
        }

        public override DecoderBase CreateDecoder(Stream stream)
        {
            return new Jbig2Decoder(stream);
        }

        public override DecoderBase CreateDecoder()
        {
            return new Jbig2Decoder();
        }

        public override EncoderBase CreateEncoder()
        {
            return new Jbig2Encoder();
        }
    }
}
