namespace Vintasoft.Imaging.Codecs.ImageFiles.Raw
{
    /// <summary>
    /// Specifies type of color space.
    /// </summary>
    public enum RawColorSpaceType
    {
        /// <summary>
        /// RGB color space.
        /// </summary>
        RGB = 0,
        /// <summary>
        /// CMYK color space.
        /// </summary>
        CMYK = 1
    }
}
