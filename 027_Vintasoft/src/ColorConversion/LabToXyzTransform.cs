/*
 * Converts PCS Lab triples to PCS XYZ through the static ConvertLabToXyz, which Transform applies
 * to one color and TransformVector applies to each three-channel color in turn. Both white point
 * properties return ColorConstants.CreateD50WhitePoint(). XyzToLabTransform is reported as the
 * inverse, and its ConvertXyzToLab uses the reciprocal a and b factors.
 */
using System;
using Vintasoft.Imaging.ColorManagement;

namespace ColorConversion
{
    /// <summary>
    /// Convert Lab values to XYZ.
    /// </summary>
    internal class LabToXyzTransform : ColorTransformWithWhitePoint
    {
        const double C1 = 0.20689655172413793;
        const double C2 = 0.008856451679035631;
        const double C3 = 9.666666666666666;
        const double C4 = 903.2962962962961;

        internal LabToXyzTransform()
            : base(ColorManagementResources.LabToXyzColorTransformDescription, ColorSpaceFormats.PcsLab, ColorSpaceFormats.PcsXyz)
        {

        }



        public override bool IsThreadSafe
        {
            get
            {
                return true;
            }
        }

        public override Vintasoft.Imaging.ImageColors.XyzColor SourceWhitePoint
        {
            get
            {
                return ColorConstants.CreateD50WhitePoint();
            }
        }

        public override Vintasoft.Imaging.ImageColors.XyzColor DestWhitePoint
        {
            get
            {
                return ColorConstants.CreateD50WhitePoint();
            }
        }

        public override bool IsInverseTransform(ColorTransform transform)
        {
            return transform is XyzToLabTransform;
        }

        public override void Transform(double[] sourceColorChannels, double[] destColorChannels)
        {
            ConvertLabToXyz(sourceColorChannels[0], sourceColorChannels[1], sourceColorChannels[2],
                out destColorChannels[0], out destColorChannels[1], out destColorChannels[2]);
        }

        public override void TransformVector(
            double[] sourceColorChannels,
            int sourceIndex,
            int sourceColorCount,
            double[] destColorChannels,
            int destIndex)
        {
            int end = sourceIndex + (sourceColorCount * 3);
            while (sourceIndex < end)
            {
                ConvertLabToXyz(
                    sourceColorChannels[sourceIndex], sourceColorChannels[sourceIndex + 1], sourceColorChannels[sourceIndex + 2],
                    out destColorChannels[destIndex], out destColorChannels[destIndex + 1], out destColorChannels[destIndex + 2]);

                sourceIndex += 3;
                destIndex += 3;
            }
        }

        internal static void ConvertLabToXyz(double l, double a, double b, out double x, out double y, out double z)
        {
            // fy comes from l alone, and a and b shift it into fx and fz. At a=0.5 the shift is
            // 0.5*0.5119921875 - 0.256 ≈ -0.0000039, and at b=0.5 fz exceeds fy by about
            // 0.0000098, so mid-range a and b give a nearly neutral color.
            double fy = l * (100.0 / 116) + (16.0 / 116);
            double fx = fy + (a * 0.5119921875 - 0.256);
            double fz = fy - (b * 1.27998046875 - 0.64);

            // The two branches meet at the threshold: l=0.08 gives fy = 24/116 ≈ 0.2069, whose
            // cube 0.008856 equals 0.08*0.1107. At the top of the range, l=1 gives fy=1 and y=1.
            if (l > 0.07999999999999999)
                y = fy * fy * fy;
            else
                y = l * 0.11070564598794541;

            // Same cube-or-line split on fx, sharing the 0.2069 threshold; both sides give x ≈
            // 0.008539 there, and fx=1 yields x=0.9642.
            if (fx > 0.20689655172413793)
                x = fx * fx * fx * 0.9642;
            else
                x = 0.12382116527942927 * fx - 0.017078781417852313;

            // Same split for z with the 0.8249 scale; both branches give about 0.007306 at the
            // threshold.
            if (fz > 0.20689655172413793)
                z = fz * fz * fz * 0.8249;
            else
                z = 0.10593246135552915 * fz - 0.014611373980072987;
        }
    }
}
