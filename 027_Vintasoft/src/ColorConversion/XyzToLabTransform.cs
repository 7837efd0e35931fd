/*
 * Converts PCS XYZ triples to Lab with the static ConvertXyzToLab, which Transform and
 * TransformVector apply per color. Each of X, Y and Z is mapped through a cube root above a small
 * threshold and a straight line below it. The results are combined into l, a and b, which
 * LabToXyzTransform, the reported inverse, turns back.
 */
using System;
using Vintasoft.Imaging.ColorManagement;

namespace ColorConversion
{
    /// <summary>
    ///  Convert XYZ values to Lab
	/// </summary>
    internal class XyzToLabTransform : ColorTransform
    {
        const double C1 = 0.20689655172413793;
        const double C2 = 0.008856451679035631;

        internal XyzToLabTransform()
            : base(ColorManagementResources.XyzToLabColorTransformDescription, ColorSpaceFormats.PcsXyz, ColorSpaceFormats.PcsLab)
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
            return transform is LabToXyzTransform;
        }

        public override void Transform(double[] sourceColorChannels, double[] destColorChannels)
        {
            ConvertXyzToLab(sourceColorChannels[0], sourceColorChannels[1], sourceColorChannels[2],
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
                ConvertXyzToLab(
                    sourceColorChannels[sourceIndex], sourceColorChannels[sourceIndex + 1], sourceColorChannels[sourceIndex + 2],
                    out destColorChannels[destIndex], out destColorChannels[destIndex + 1], out destColorChannels[destIndex + 2]);

                sourceIndex += 3;
                destIndex += 3;
            }
        }

        internal static void ConvertXyzToLab(double x, double y, double z, out double l, out double a, out double b)
        {
            double fy;
            // Both branches agree at the threshold: 0.008856 has a cube root of about 0.2069, and
            // 0.008856*7.787 + 16/116 gives the same value.
            if (y > 0.008856451679035631)
            {
                fy = Math.Pow(y, 0.3333333333333333);
            }
            else
            {
                fy = y * (7.787037037037037) + (16.0 / 116);
            }

            double fx;
            // X uses Y's formula applied to x/0.9642: the threshold 0.008539 is 0.008856*0.9642
            // and the slope 8.0762 is 7.787/0.9642. Z below does the same with 0.8249.
            if (x > 0.008539390708926155)
            {
                fx = Math.Pow(x / 0.9642, 0.3333333333333333);
            }
            else
            {
                fx = x * (8.076163697404105) + (16.0 / 116);
            }

            double fz;
            if (z > 0.007305686990036492)
            {
                fz = Math.Pow(z / 0.8249, 0.3333333333333333);
            }
            else
            {
                fz = z * (9.4399770118039) + (16.0 / 116);
            }

            // Y=1 gives fy=1 and l=1; Y=0 gives fy = 16/116 and l = 1.16*0.1379 - 0.16 = 0.
            l = 1.16 * fy - 0.16;
            // Equal fx and fy put a at 0.50000763. Because 1.953154802777142 times LabToXyz's
            // 0.5119921875 is 1, feeding that a back gives fx=fy. The white X=0.9642, Y=1,
            // Z=0.8249 makes all three f values 1, so l=1 and a=b≈0.5.
            a = (fx - fy) * 1.953154802777142 + 0.5000076295109483;
            b = (fy - fz) * 0.7812619211108568 + 0.5000076295109483;
        }
    }
}
