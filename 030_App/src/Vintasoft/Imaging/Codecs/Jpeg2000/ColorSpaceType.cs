namespace Vintasoft.Imaging.Codecs.Jpeg2000
{
    /// <summary>
    /// Defines JPEG 2000 color space.
    /// </summary>
    public enum ColorSpaceType : uint
    {
        /// <summary>
        /// The image is sRGB.
        /// </summary>
        sRGB = 16u,

        /// <summary>
        /// The image is Grayscale.
        /// </summary>
        Grayscale = 17u,

        /// <summary>
        /// The image is sYCC.
        /// </summary>
        sYCC = 18u
    }
}
