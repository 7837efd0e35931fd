/*
 * Builds an RGB-to-PCS XYZ conversion as a two-step chain given to the composite base.
 * InverseGammaTransform runs first, then a multiply by RgbToXyzD50Matrix, so the matrix receives
 * the gamma step's output. D65 is passed as the source white point and D50 as the destination
 * white point.
 */
using System;
using Vintasoft.Imaging.ColorManagement;

namespace ColorConversion
{
    /// <summary>
    /// Convert RGB values to XYZ values of the profile connection space, using inverse gamma.
    /// </summary>
    internal class AltRgbToPcsCompositeTransform : CompositeColorTransformWithWhitePoint
    {
        internal AltRgbToPcsCompositeTransform()
            : base(ColorManagementResources.AltRgbToPcsCompositeTransformDescription,
            ColorConstants.CreateD65WhitePoint(), ColorConstants.CreateD50WhitePoint(),
            new ColorTransform[] { new InverseGammaTransform(), new MatrixColorTransform(ColorConstants.RgbToXyzD50Matrix, ColorSpaceType.RGB, ColorSpaceType.PcsXYZ) })
        {
        }

        public override bool IsThreadSafe
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Only an instance of PcsToRgbCompositeTransform counts as the inverse.
        /// </summary>
        public override bool IsInverseTransform(ColorTransform transform)
        {
            return transform is PcsToRgbCompositeTransform;
        }
    }
}
