using System;

namespace Vintasoft.Imaging.Codecs.Encoders
{
    /// <summary>
    /// Specifies how the <see cref="PdfEncoder"/> compresses images.
    /// </summary>
    /// <remarks>
    /// Single bits: <see cref="Zip"/> | <see cref="Jpeg"/> is a value of its own.
    /// </remarks>
    [Flags]
    public enum PdfImageCompression
    {
        /// <summary>No compression.</summary>
        None = 0,
        /// <summary>CCITT fax compression (1-bit images).</summary>
        CcittFax = 1,
        /// <summary>LZW compression.</summary>
        Lzw = 2,
        /// <summary>JPEG compression.</summary>
        Jpeg = 4,
        /// <summary>ZIP compression.</summary>
        Zip = 8,
        /// <summary>JBIG2 compression (1-bit images).</summary>
        Jbig2 = 16,
        /// <summary>JPEG 2000 compression.</summary>
        Jpeg2000 = 32,
        /// <summary>The compression is chosen from the image.</summary>
        Auto = 64,
    }
}
