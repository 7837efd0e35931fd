/*
 * Builds an RGB-to-PCS XYZ conversion as a two-step chain given to the composite base:
 * GammaDecodeTransform, then a multiply by RgbToXyzD50Matrix. D65 is passed as the source white
 * point and D50 as the destination white point. It reports itself thread-safe and treats only a
 * PcsToRgbCompositeTransform as its inverse.
 */
using System;
using Vintasoft.Imaging.ColorManagement;

namespace ColorConversion
{
    /// <summary>
    /// Convert RGB values to XYZ values of the profile connection space, using gamma decoding.
    /// </summary>
    internal class RgbToPcsCompositeTransform : CompositeColorTransformWithWhitePoint
    {
        internal RgbToPcsCompositeTransform()
            : base(ColorManagementResources.RgbToPcsCompositeTransformDescription,
            ColorConstants.CreateD65WhitePoint(), ColorConstants.CreateD50WhitePoint(),
            new ColorTransform[] { new GammaDecodeTransform(), new MatrixColorTransform(ColorConstants.RgbToXyzD50Matrix, ColorSpaceType.RGB, ColorSpaceType.PcsXYZ) })
        {
        }

        public override bool IsThreadSafe
        {
            get
            {
                return true;
            }
        }

        public override bool IsInverseTransform(ColorTransform transform)
        {
            return transform is PcsToRgbCompositeTransform;
        }
    }
}
