using System;
using Vintasoft.Imaging.ColorManagement;

namespace ColorConversion
{
    /// <summary>
    /// Convert XYZ values of the profile connection space to RGB values, using sRGB gamma.
    /// </summary>
    internal class AltPcsToDeviceCompositeTransform : CompositeColorTransformWithWhitePoint
    {
        /// <summary>
        /// This is the same matrix step as the other PCS-to-RGB transforms, followed by
        /// SrgbGammaTransform instead of GammaTransform.
        /// </summary>
        internal AltPcsToDeviceCompositeTransform()
            : base(ColorManagementResources.AltPcsToDeviceCompositeTransformDescription,
            ColorConstants.CreateD50WhitePoint(), ColorConstants.CreateD65WhitePoint(),
            new ColorTransform[] { new MatrixColorTransform(ColorConstants.RgbToXyzD50Matrix.Invert(), ColorSpaceType.PcsXYZ, ColorSpaceType.RGB), new SrgbGammaTransform() })
        {
        }
    }
}
