namespace Vintasoft.Imaging.Codecs.ImageFiles.Jpeg
{
    /// <summary>
    /// Specifies available color spaces of JPEG image.
    /// </summary>
    public enum JpegColorSpace
    {
        /// <summary>Unknown color space.</summary>
        Unsupported2,
        /// <summary>Grayscale.</summary>
        Grayscale,
        /// <summary>RGB.</summary>
        RGB,
        /// <summary>YCbCr.</summary>
        YCbCr,
        /// <summary>CMYK.</summary>
        CMYK,
        /// <summary>YCbCrK (Adobe transform 2).</summary>
        YCbCrK
    }
}
