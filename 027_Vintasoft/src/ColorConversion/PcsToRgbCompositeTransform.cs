using System;
using Vintasoft.Imaging.ColorManagement;

namespace ColorConversion
{
    /// <summary>
    /// Convert XYZ values of the profile connection space to RGB values.
    /// </summary>
    internal class PcsToRgbCompositeTransform : CompositeColorTransformWithWhitePoint
    {
        /// <summary>
        /// The steps are the reverse of the RGB-to-PCS order: the inverted RGB-to-XYZ matrix first,
        /// then gamma on the linear RGB.
        /// </summary>
        internal PcsToRgbCompositeTransform()
            : base(ColorManagementResources.PcsToRgbCompositeTransformDescription,
            ColorConstants.CreateD50WhitePoint(), ColorConstants.CreateD65WhitePoint(),
            new ColorTransform[] { new MatrixColorTransform(ColorConstants.RgbToXyzD50Matrix.Invert(), ColorSpaceType.PcsXYZ, ColorSpaceType.RGB), new GammaTransform() })
        {
        }
    }
}
