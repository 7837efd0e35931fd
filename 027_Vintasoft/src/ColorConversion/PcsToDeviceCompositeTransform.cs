using System;
using Vintasoft.Imaging.ColorManagement;

namespace ColorConversion
{
    /// <summary>
    /// Convert XYZ values of the profile connection space to BGR values.
    /// </summary>
    internal class PcsToDeviceCompositeTransform : CompositeColorTransformWithWhitePoint
    {
        /// <summary>
        /// The inverted matrix yields RGB, and the last step only swaps channel order to produce
        /// BGR.
        /// </summary>
        internal PcsToDeviceCompositeTransform()
            : base(ColorManagementResources.PcsToDeviceCompositeTransformDescription,
            ColorConstants.CreateD50WhitePoint(), ColorConstants.CreateD65WhitePoint(),
            new ColorTransform[] { new MatrixColorTransform(ColorConstants.RgbToXyzD50Matrix.Invert(), ColorSpaceType.PcsXYZ, ColorSpaceType.RGB), new RgbToBgrTransform() })
        {
        }
    }
}
