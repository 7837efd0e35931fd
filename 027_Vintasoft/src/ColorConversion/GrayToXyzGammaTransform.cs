/*
 * Expands one gray channel per color into three PCS XYZ channels. The gray value is raised to the
 * power 2.2 and becomes Y, while X and Z are that value scaled by 0.9642 and 0.8249, so gray 1
 * lands on X=0.9642, Y=1, Z=0.8249. XyzToGrayGammaTransform, which reads only Y back, is reported
 * as the inverse.
 */
using System;
using Vintasoft.Imaging;
using Vintasoft.Imaging.ColorManagement;

namespace ColorConversion
{
    /// <summary>
    /// Convert Gray values to XYZ values.
    /// </summary>
    internal class GrayToXyzGammaTransform : ColorTransformD65ToD50
    {
        internal GrayToXyzGammaTransform()
            : base(ColorManagementResources.XyzGrayConverterTransformDescription, ColorSpaceFormats.Gray,
            ColorSpaceFormats.PcsXyz)
        {

        }



        public override bool IsThreadSafe
        {
            get
            {
                return true;
            }
        }



        public override void TransformVector(
           double[] sourceColorChannels,
           int sourceIndex,
           int sourceColorCount,
           double[] destColorChannels,
           int destIndex)
        {
            // The source holds one channel per color, so end is sourceIndex plus the count, while
            // destIndex advances by three per color.
            int end = sourceIndex + (sourceColorCount);
            while (sourceIndex < end)
            {
                // Example: gray 0.5 gives v = 0.5^2.2 ≈ 0.2176, so X ≈ 0.2098, Y ≈ 0.2176, Z ≈
                // 0.1795; a negative input makes Math.Pow return NaN.
                double v = Math.Pow(sourceColorChannels[sourceIndex], 2.2);
                destColorChannels[destIndex] = v * 0.9642;
                destColorChannels[destIndex + 1] = v;
                destColorChannels[destIndex + 2] = v * 0.8249;
                sourceIndex++;
                destIndex += 3;
            }
        }

        public override void TransformFrom8bitVector(
            byte[] sourceColorChannels,
            int sourceIndex,
            int sourceColorCount,
            double[] destColorChannels,
            int destIndex)
        {
            int end = sourceIndex + (sourceColorCount);
            while (sourceIndex < end)
            {
                // Byte input is divided by 255 first: 128 becomes about 0.502, giving v ≈ 0.2195.
                double v = Math.Pow(sourceColorChannels[sourceIndex] / 255d, 2.2);
                destColorChannels[destIndex] = v * 0.9642;
                destColorChannels[destIndex + 1] = v;
                destColorChannels[destIndex + 2] = v * 0.8249;
                sourceIndex++;
                destIndex += 3;
            }
        }

        public override bool IsInverseTransform(Vintasoft.Imaging.ColorManagement.ColorTransform transform)
        {
            return (transform is XyzToGrayGammaTransform);
        }
    }
}
