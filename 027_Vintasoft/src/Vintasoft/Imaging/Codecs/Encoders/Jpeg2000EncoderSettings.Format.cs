using Vintasoft.Imaging.Codecs.ImageFiles.Jpeg2000;

namespace Vintasoft.Imaging.Codecs.Encoders
{
    /// <summary>
    /// The settings that the JPEG 2000 encoder reads.
    /// </summary>
    public partial class Jpeg2000EncoderSettings
    {
        /// <summary>
        /// Gets or sets the compression type (lossless: reversible wavelet; lossy: irreversible).
        /// </summary>
        public Jpeg2000CompressionType CompressionType { get; set; }

        /// <summary>
        /// Gets or sets the file format of the encoded image (a JP2 file, or a bare J2K codestream).
        /// </summary>
        public Jpeg2000FileFormat FileFormat { get; set; } = Jpeg2000FileFormat.Jp2File;

        /// <summary>
        /// Gets or sets a value indicating whether the alpha channel of a palette is encoded too.
        /// </summary>
        public bool EncodeAlphaChannelInPalette { get; set; }
    }
}
