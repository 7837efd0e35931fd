using Vintasoft.Imaging.Codecs.Decoders;
using Vintasoft.Imaging.Codecs.Encoders;

namespace Vintasoft.Imaging.Codecs.ImageFiles.Tiff
{
    /// <summary>
    /// A JPEG 2000 encoder, which TIFF uses for its JPEG 2000 compression.
    /// </summary>
    public interface IJpeg2000Encoder
    {
        Jpeg2000EncoderSettings Settings { get; set; }

        ImageInfo GetEncodedImageInfo(VintasoftImage image);
    }
}
