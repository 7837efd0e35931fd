using System.IO;

using Vintasoft.Imaging.Codecs.Decoders;

namespace Vintasoft.Imaging.Codecs.Encoders
{
    public abstract partial class EncoderBase
    {
        /// <summary>
        /// Makes the saved images read their pages from the stream they were saved to: image i
        /// becomes page i of the stream.
        /// </summary>
        protected internal static void ChangeSources(ImageCollection images, Stream stream)
        {
            stream.Position = 0;
            DecoderFactory source = new DecoderFactory(stream, false);
            // held while the images switch, so that the decoder is not closed in between
            source.AddReference();
            try
            {
                for (int i = 0; i < images.Count; i++)
                    images[i].ChangeSource(source, i);
            }
            finally
            {
                source.ReleaseReference();
            }
        }
    }
}
