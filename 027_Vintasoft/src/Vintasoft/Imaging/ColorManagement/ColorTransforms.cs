using ColorConversion;

namespace Vintasoft.Imaging.ColorManagement
{
    /// <summary>
    /// The built-in color transforms, used when no ICC profile is given.
    /// </summary>
    public static class ColorTransforms
    {
        /// <summary>CMYK to PCS XYZ (D50).</summary>
        public static ColorTransform CmykToPcsXyzD50
        {
            get { return SimpleCompositeColorTransform.Create(new CmykToRgbTransform(), new RgbToPcsCompositeTransform()); }
        }

        /// <summary>sRGB to PCS XYZ (D50).</summary>
        public static ColorTransform SRgbToPcsXyzD50
        {
            get { return new RgbToPcsCompositeTransform(); }
        }

        /// <summary>sRGB to PCS XYZ (D50), with the approximate gamma curve.</summary>
        public static ColorTransform SRgbToPcsXyzD50Fast
        {
            get { return new AltRgbToPcsCompositeTransform(); }
        }

        /// <summary>PCS XYZ (D50) to BGR.</summary>
        public static ColorTransform PcsXyzToBgrD50
        {
            get { return new AltPcsToDeviceCompositeTransform(); }
        }

        /// <summary>PCS XYZ (D50) to BGR, with the sRGB curve of RgbToBgrTransform.</summary>
        public static ColorTransform PcsXyzToBgrD50Fast
        {
            get { return new PcsToDeviceCompositeTransform(); }
        }

        /// <summary>PCS Lab to PCS XYZ (D50).</summary>
        public static ColorTransform PcsLabToPcsXyzD50
        {
            get { return new LabToXyzTransform(); }
        }

        /// <summary>Grayscale to PCS XYZ (D50).</summary>
        public static ColorTransform GrayToPcsXyzD50
        {
            get { return new GrayToXyzGammaTransform(); }
        }

        /// <summary>PCS XYZ to grayscale.</summary>
        public static ColorTransform PcsXyzToGray
        {
            get { return new XyzToGrayGammaTransform(); }
        }
    }
}
