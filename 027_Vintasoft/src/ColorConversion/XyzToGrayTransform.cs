/*
 * Reduces XYZ colors to a single gray channel by keeping Y and dropping X and Z, which reverses
 * GrayToXyzTransform exactly because that transform writes the gray value unchanged into Y.
 */
using Vintasoft.Imaging.ColorManagement;

namespace ColorConversion
{
    internal class XyzToGrayTransform : ColorTransform
    {
        internal XyzToGrayTransform(ColorSpaceType destColorSpace)
            : base(string.Empty, ColorSpaceFormats.PcsXyz, new ColorSpaceFormat(destColorSpace, 0))
        {
        }

        public override bool IsThreadSafe { get { return true; } }

        public override void Transform(double[] sourceColorChannels, double[] destColorChannels)
        {
            destColorChannels[0] = sourceColorChannels[1];
        }

        public override void TransformVector(double[] sourceColorChannels, int sourceIndex, int sourceColorCount, double[] destColorChannels, int destIndex)
        {
            // Three source slots per color but one destination slot, so the indexes step by 3 and
            // 1.
            int sourceColorIndexEnd = sourceIndex + sourceColorCount * 3;
            while (sourceIndex < sourceColorIndexEnd)
            {
                destColorChannels[destIndex] = sourceColorChannels[sourceIndex + 1];
                sourceIndex += 3;
                destIndex++;
            }
        }

        public override void TransformTo8bitVector(double[] sourceColorChannels, int sourceIndex, int sourceColorCount, byte[] destColorChannels, int destIndex)
        {
            int sourceColorIndexEnd = sourceIndex + sourceColorCount * 3;
            while (sourceIndex < sourceColorIndexEnd)
            {
                // Y is scaled to 0..255 before ClampToByte: 0.5 gives 127.5, and values above 1
                // give products above 255 that are left to ClampToByte.
                destColorChannels[destIndex] = ColorConstants.ClampToByte(255.0 * sourceColorChannels[sourceIndex + 1]);
                sourceIndex += 3;
                destIndex++;
            }
        }
    }
}
