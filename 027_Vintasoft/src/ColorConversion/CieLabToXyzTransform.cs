using Vintasoft.Imaging;
using Vintasoft.Imaging.ImageColors;
using Vintasoft.Imaging.ColorManagement;

namespace ColorConversion
{
    /// <summary>
    /// Represents a color transformation from CIE L*a*b* color space to CIE XYZ color space.
    /// </summary>
    internal class CieLabToXyzTransform : ColorTransformWithWhitePoint
    {
        const double k = 6.0 / 29;
        const double E = 216.0 / (24389);
        const double Kroot = 29.0 / 3;
        const double K = 903.2962962962961;

        /// <summary>
        /// Initializes a new instance of the <see cref="CieLabToXyzTransform"/> class.
        /// </summary>
        internal CieLabToXyzTransform()
            : base(StringTable.lwo(), Vintasoft.Imaging.ColorManagement.ColorSpaceFormats.CieLab, Vintasoft.Imaging.ColorManagement.ColorSpaceFormats.CieXyz)
        {
        }

        /// <summary>
        /// Gets a value indicates whether this instance is a read only instance that can be shared by multiple threads.
        /// </summary>
        public override bool IsThreadSafe
        {
            get { return true; }
        }

        /// <summary>
        /// Gets the source white point.
        /// </summary>
        public override XyzColor SourceWhitePoint
        {
            get
            {
                return ColorConstants.CreateD65WhitePoint();
            }
        }

        /// <summary>
        /// Gets the dest white point.
        /// </summary>
        public override XyzColor DestWhitePoint
        {
            get
            {
                return ColorConstants.CreateD65WhitePoint();
            }
        }

        /// <summary>
        /// Transforms the color channels from source color space to destination color space.
        /// </summary>
        /// <param name="sourceColorChannels">The color channels in source color space.</param>
        /// <param name="sourceIndex">The zero-based index in <paramref name="sourceColorChannels"/>, at which color channels reading begins.</param>
        /// <param name="sourceColorCount">The number of color that are must be read.</param>
        /// <param name="destColorChannels">The color channels in destination color space.</param>
        /// <param name="destIndex">The zero-based index in <paramref name="destColorChannels"/>, at which color channels writing begins.</param>
        public override void TransformVector(double[] sourceColorChannels, int sourceIndex, int sourceColorCount, double[] destColorChannels, int destIndex)
        {
            // Three doubles are read per color, so the source must hold at least sourceIndex + 3 *
            // sourceColorCount elements, and the destination the same from destIndex. A count of
            // zero writes nothing.
            int endSourceIndex = sourceIndex + sourceColorCount * 3;
            while (sourceIndex < endSourceIndex)
            {
                CieLabToXyzTransform.ConvertLabToXyz(sourceColorChannels[sourceIndex], sourceColorChannels[sourceIndex + 1], sourceColorChannels[sourceIndex + 2], out destColorChannels[destIndex], out destColorChannels[destIndex + 1], out destColorChannels[destIndex + 2]);
                sourceIndex += 3;
                destIndex += 3;
            }
        }

        /// <summary>
        /// Converts CIE 1976 (L*, a*, b*) color space to CIE 1931 (X, Y, Z) color space.
        /// </summary>
        internal static void ConvertLabToXyz(double lStar, double aStar, double bStar, out double x, out double y, out double z)
        {
            // The constants rescale L*, a* and b* from their stored ranges before the standard
            // inverse f function is applied. For example, with L* = 1 this gives 0.862 + 0.138 =
            // 1.0, so y = 1.
            double num = lStar * 0.8620689655172413 + 0.13793103448275862;

            double fx = num + (aStar * 0.5119921875 - 0.256);
            double fz = num - (bStar * 1.27998046875 - 0.64);


            // Above this threshold the cubic branch is used for Y; below it the linear branch
            // keeps the curve continuous near black.
            if (lStar > 0.07999999999999999)
            {
                y = num * num * num;
            }
            else
            {
                y = lStar * 0.11070564598794541;
            }

            // k is 6/29. At that point the cube, about 0.00826, meets the linear segment.
            // Multiplying by 0.9505 scales the result by the X component of the D65 white point.
            if (fx > k)
            {
                x = fx * fx * fx * 0.9505;
            }
            else
            {
                x = 0.12206183115338885 * fx - 0.016836114641846738;
            }

            // The same split as for X, with 1.0891 used as the Z component of the D65 white point.
            if (fz > k)
            {
                z = fz * fz * fz * 1.0891;
            }
            else
            {
                z = 0.13986064209274676 * fz - 0.019291123047275417;
            }
        }
    }
}
