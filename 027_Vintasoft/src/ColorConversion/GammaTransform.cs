/*
 * Gamma-encodes the three channels of RGB colors with exponent 1/2.2, writing either doubles or
 * bytes scaled to 0..255.
 */
using Vintasoft.Imaging.ColorManagement;

namespace ColorConversion
{
    internal partial class GammaTransform : ColorTransform
    {
        /// <summary>
        /// Gamma encoding with the gamma 2.2.
        /// </summary>
        static double ApplyGamma(double value)
        {
            // Non-positive input returns 0 before Math.Pow is reached, since Math.Pow gives NaN
            // for a negative base with this fractional exponent. Example: 0.5 becomes about 0.73,
            // and 1 stays 1.
            return value <= 0.0 ? 0.0 : System.Math.Pow(value, 1.0 / 2.2);
        }

        public override bool IsThreadSafe { get { return true; } }

        internal GammaTransform()
            : base(StringTable.ColorTransforms_GammaTransformDescription(), ColorSpaceFormats.Rgb, ColorSpaceFormats.Rgb)
        {
        }

        public override void TransformVector(double[] sourceColorChannels, int sourceIndex, int sourceColorCount, double[] destColorChannels, int destIndex)
        {
            // Colors are three channels wide, so the end index is start plus count times 3.
            int sourceColorIndexEnd = sourceIndex + sourceColorCount * 3;
            while (sourceIndex < sourceColorIndexEnd)
            {
                destColorChannels[destIndex] = ApplyGamma(sourceColorChannels[sourceIndex]);
                destColorChannels[destIndex + 1] = ApplyGamma(sourceColorChannels[sourceIndex + 1]);
                destColorChannels[destIndex + 2] = ApplyGamma(sourceColorChannels[sourceIndex + 2]);
                sourceIndex += 3;
                destIndex += 3;
            }
        }

        public override void TransformTo8bitVector(double[] sourceColorChannels, int sourceIndex, int sourceColorCount, byte[] destColorChannels, int destIndex)
        {
            int sourceColorIndexEnd = sourceIndex + sourceColorCount * 3;
            while (sourceIndex < sourceColorIndexEnd)
            {
                // Example: 0.5 encodes to about 0.73, and 255 × 0.73 ≈ 186 before ClampToByte;
                // inputs above 1 give products above 255 that are left to ClampToByte.
                destColorChannels[destIndex] = ColorConstants.ClampToByte(255.0 * ApplyGamma(sourceColorChannels[sourceIndex]));
                destColorChannels[destIndex + 1] = ColorConstants.ClampToByte(255.0 * ApplyGamma(sourceColorChannels[sourceIndex + 1]));
                destColorChannels[destIndex + 2] = ColorConstants.ClampToByte(255.0 * ApplyGamma(sourceColorChannels[sourceIndex + 2]));
                sourceIndex += 3;
                destIndex += 3;
            }
        }
    }
}
