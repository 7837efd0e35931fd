using Vintasoft.Imaging.Codecs.Encoders;

namespace Vintasoft.Imaging.Codecs.ImageFiles.Gif
{
    /// <summary>
    /// The exception that is thrown when the GIF encoder cannot save images.
    /// </summary>
    public class GifEncoderException : EncoderException
    {
        public GifEncoderException(string message)
            : base(message)
        {
        }
    }
}
