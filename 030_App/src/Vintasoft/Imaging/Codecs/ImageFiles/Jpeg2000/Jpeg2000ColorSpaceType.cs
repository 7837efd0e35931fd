namespace Vintasoft.Imaging.Codecs.ImageFiles.Jpeg2000
{
    /// <summary>
    /// Specifies the color space of an image in the JPEG 2000 codec.
    /// </summary>
    public enum Jpeg2000ColorSpaceType
    {
        /// <summary>
        /// Each color in the image is defined in the CMYK color space. CMYK means that
        /// the color is described by the amount of cyan, magenta, yellow and black applied.
        /// Each image pixel has 32 bits - each color component (C, M, Y or K) has 8 bits.
        /// </summary>
        CMYK = 12,

        /// <summary>
        /// Each color in the image is defined in the RGB color space. Color
        /// components red, green and blue are independent of each other. Each
        /// image pixel has 24 bits - each color component (R, G or B) has 8
        /// bits.
        /// </summary>
        sRGB = 16,

        /// <summary>
        /// Each color in the image is defined in the grayscale color space. Each
        /// image pixel has 8 bits.
        /// </summary>
        Grayscale = 17,

        /// <summary>
        /// Each color in the image is defined in the YCC color space. YCC means that
        /// the color is described by the YCbCr mode. Each
        /// image pixel has 24 bits - each color component (Y, Cb or Cr) has 8 bits.
        /// </summary>
        sYCC = 18,
    }
}
