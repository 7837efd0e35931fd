/*
 * Expands one gray value per color into three XYZ channels: Y equals the gray value and X and Z
 * are the gray value times fixed factors.
 */
using Vintasoft.Imaging.ColorManagement;

namespace ColorConversion
{
    internal class GrayToXyzTransform : ColorTransform
    {
        internal GrayToXyzTransform(ColorSpaceType sourceColorSpace)
            : base(string.Empty, new ColorSpaceFormat(sourceColorSpace, 0), ColorSpaceFormats.PcsXyz)
        {
        }

        public override bool IsThreadSafe { get { return true; } }

        /// <summary>
        /// Any XyzToGrayTransform counts as the inverse, whatever its color space, since it reads Y
        /// back and Y holds the gray value unchanged.
        /// </summary>
        public override bool IsInverseTransform(ColorTransform transform)
        {
            return transform is XyzToGrayTransform;
        }

        public override void Transform(double[] sourceColorChannels, double[] destColorChannels)
        {
            double gray = sourceColorChannels[0];
            destColorChannels[0] = gray * 0.9642;
            destColorChannels[1] = gray;
            destColorChannels[2] = gray * 0.8249;
        }

        public override void TransformVector(double[] sourceColorChannels, int sourceIndex, int sourceColorCount, double[] destColorChannels, int destIndex)
        {
            // Source colors are one value wide but destination colors three wide, so the source
            // index steps by one and the destination by three; the destination needs room for 3 ×
            // count values.
            int sourceColorIndexEnd = sourceIndex + sourceColorCount;
            while (sourceIndex < sourceColorIndexEnd)
            {
                double gray = sourceColorChannels[sourceIndex];
                destColorChannels[destIndex] = gray * 0.9642;
                destColorChannels[destIndex + 1] = gray;
                destColorChannels[destIndex + 2] = gray * 0.8249;
                sourceIndex++;
                destIndex += 3;
            }
        }

        public override void TransformFrom8bitVector(byte[] sourceColorChannels, int sourceIndex, int sourceColorCount, double[] destColorChannels, int destIndex)
        {
            int sourceColorIndexEnd = sourceIndex + sourceColorCount;
            while (sourceIndex < sourceColorIndexEnd)
            {
                // Bytes are scaled to 0..1 first: 255 gives (0.9642, 1.0, 0.8249), and 128 gives Y
                // ≈ 0.502.
                double gray = sourceColorChannels[sourceIndex] / 255.0;
                destColorChannels[destIndex] = gray * 0.9642;
                destColorChannels[destIndex + 1] = gray;
                destColorChannels[destIndex + 2] = gray * 0.8249;
                sourceIndex++;
                destIndex += 3;
            }
        }
    }
}
