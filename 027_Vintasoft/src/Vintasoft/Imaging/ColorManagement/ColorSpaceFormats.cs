namespace Vintasoft.Imaging.ColorManagement
{
    /// <summary>
    /// The color space formats that the color transforms of the library work with.
    /// </summary>
    public static class ColorSpaceFormats
    {
        /// <summary>RGB, channels in red, green, blue order.</summary>
        public static readonly ColorSpaceFormat Rgb = new ColorSpaceFormat(ColorSpaceType.sRGB, 0, 1, 2);

        /// <summary>RGB, channels in blue, green, red order (the order of the library's pixels).</summary>
        public static readonly ColorSpaceFormat Bgr = new ColorSpaceFormat(ColorSpaceType.sRGB, 2, 1, 0);

        /// <summary>Grayscale.</summary>
        public static readonly ColorSpaceFormat Gray = new ColorSpaceFormat(ColorSpaceType.Gray, 0);

        /// <summary>CMYK.</summary>
        public static readonly ColorSpaceFormat Cmyk = new ColorSpaceFormat(ColorSpaceType.CMYK, 0, 1, 2, 3);

        /// <summary>CIE XYZ of the profile connection space.</summary>
        public static readonly ColorSpaceFormat PcsXyz = new ColorSpaceFormat(ColorSpaceType.PCSXYZ, 0, 1, 2);

        /// <summary>CIE Lab of the profile connection space.</summary>
        public static readonly ColorSpaceFormat PcsLab = new ColorSpaceFormat(ColorSpaceType.PCSLab, 0, 1, 2);

        /// <summary>CIE XYZ.</summary>
        public static readonly ColorSpaceFormat CieXyz = new ColorSpaceFormat(ColorSpaceType.CIEXYZ, 0, 1, 2);

        /// <summary>CIE Lab.</summary>
        public static readonly ColorSpaceFormat CieLab = new ColorSpaceFormat(ColorSpaceType.CIELab, 0, 1, 2);
    }
}
