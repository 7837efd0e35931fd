using Vintasoft.Imaging;
using Vintasoft.Imaging.ImageColors;
using Vintasoft.Imaging.ColorManagement;

namespace ColorConversion
{
    /// <summary>
    /// Represents a palette which is based on XYZ color space and has a white point.
    /// </summary>
    internal class CompositeXyzLabTransform : CompositeColorTransformWithWhitePoint
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CompositeXyzLabTransform"/> class.
        /// </summary>
        internal CompositeXyzLabTransform()
            : base(StringTable.lwg(), ColorConstants.CreateD65WhitePoint(), ColorConstants.CreateD65WhitePoint(),
            new MatrixColorTransform(ColorConstants.RgbToXyzD65Matrix.dbm(), ColorSpaceType.CieXyz, ColorSpaceType.Rgb),
            new SrgbGammaTransform())
        {
        }
    }
}
