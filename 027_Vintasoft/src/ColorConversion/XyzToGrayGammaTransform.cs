/*
 * Reduces each three-channel PCS XYZ color to one gray channel by raising Y to the power 1/2.2; X
 * and Z are stepped over but never used. This undoes GrayToXyzGammaTransform, whose Y is gray^2.2,
 * and that transform is reported as the inverse.
 */
using System;
using Vintasoft.Imaging;
using Vintasoft.Imaging.ColorManagement;

namespace ColorConversion
{
    /// <summary>
    /// Convert XYZ values to Gray values.
    /// </summary>
    internal class XyzToGrayGammaTransform : ColorTransformD50ToD65
    {
        internal XyzToGrayGammaTransform()
            : base(ColorManagementResources.GrayXyzConverterTransformDescription, ColorSpaceFormats.PcsXyz, ColorSpaceFormats.Gray)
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
            int end = sourceIndex + (sourceColorCount * 3);
            while (sourceIndex < end)
            {
                // The source advances three channels per color and the destination one, and only
                // offset +1, the Y channel, is read. Example: Y=0.2176 gives gray ≈ 0.5; a
                // negative Y gives NaN from Math.Pow.
                destColorChannels[destIndex] = Math.Pow(sourceColorChannels[sourceIndex + 1], 1 / 2.2);
                sourceIndex += 3;
                destIndex++;
            }
        }

        public override void TransformTo8bitVector(
            double[] sourceColorChannels,
            int sourceIndex,
            int sourceColorCount,
            byte[] destColorChannels,
            int destIndex)
        {
            int end = sourceIndex + (sourceColorCount * 3);
            while (sourceIndex < end)
            {
                // Byte output scales the gamma result by 255 before ColorConstants.ToByte, so Y=1
                // gives 255 and Y=0 gives 0.
                destColorChannels[destIndex] = ColorConstants.ToByte(255d * Math.Pow(sourceColorChannels[sourceIndex + 1], 1 / 2.2));
                sourceIndex += 3;
                destIndex++;
            }
        }

        public override bool IsInverseTransform(Vintasoft.Imaging.ColorManagement.ColorTransform transform)
        {
            return transform is GrayToXyzGammaTransform;
        }
    }
}
