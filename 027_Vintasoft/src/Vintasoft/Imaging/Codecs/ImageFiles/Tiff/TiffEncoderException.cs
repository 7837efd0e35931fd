using Vintasoft.Imaging.Codecs.Encoders;

namespace Vintasoft.Imaging.Codecs.ImageFiles.Tiff
{
    /// <summary>
    /// The exception that the TIFF encoder throws.
    /// </summary>
    public class TiffEncoderException : EncoderException
    {
        public TiffEncoderException(string message)
            : base(message)
        {
        }
    }
}
