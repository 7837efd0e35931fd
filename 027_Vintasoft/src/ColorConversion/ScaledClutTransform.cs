/*
 * Converts four-channel colors to three-channel colors by interpolating in a lookup cube whose
 * four axes can have different sizes. Each channel is clamped and multiplied by its axis size
 * minus one, turning a 0..1 value into a grid coordinate, before the coordinates go to
 * LutInterpolator together with the per-axis dimensions.
 */
using Vintasoft.Imaging.ColorManagement;

namespace ColorConversion
{
    internal class ScaledClutTransform : ColorTransform
    {
        internal ScaledClutTransform(ColorSpaceType sourceColorSpace, ColorSpaceType destColorSpace, double[][] cube, int[] cubeDimensions)
            : base(string.Empty, new ColorSpaceFormat(sourceColorSpace, new ColorChannelsOrder(4)), new ColorSpaceFormat(destColorSpace, new ColorChannelsOrder(3)))
        {
            _cube = cube;
            _cubeDimensions = cubeDimensions;
            // Factors are axis size minus one, so with 17 grid points a channel value of 0.5 maps
            // to coordinate 8.0 and 1.0 maps to 16, the last grid index.
            _cyanFactor = cubeDimensions[0] - 1;
            _magentaFactor = cubeDimensions[1] - 1;
            _yellowFactor = cubeDimensions[2] - 1;
            _blackFactor = cubeDimensions[3] - 1;
        }

        double[][] _cube;
        int[] _cubeDimensions;
        int _cyanFactor;
        int _magentaFactor;
        int _yellowFactor;
        int _blackFactor;

        public override bool IsThreadSafe { get { return true; } }

        public override void Transform(double[] sourceColorChannels, double[] destColorChannels)
        {
            // Channel 0 is scaled by the first axis factor, channel 1 by the second, channel 2 by
            // the third and channel 3 by the fourth, so the channel order must match the cube's
            // axis order.
            LutInterpolator.Interpolate(
                ColorConstants.Clamp(sourceColorChannels[0]) * _cyanFactor,
                ColorConstants.Clamp(sourceColorChannels[1]) * _magentaFactor,
                ColorConstants.Clamp(sourceColorChannels[2]) * _yellowFactor,
                ColorConstants.Clamp(sourceColorChannels[3]) * _blackFactor,
                _cube,
                _cubeDimensions,
                out destColorChannels[0], out destColorChannels[1], out destColorChannels[2]);
        }

        public override void TransformVector(double[] sourceColorChannels, int sourceIndex, int sourceColorCount, double[] destColorChannels, int destIndex)
        {
            // Four source slots per color and three destination slots, so the indexes step by 4
            // and 3.
            int sourceColorIndexEnd = sourceIndex + sourceColorCount * 4;
            while (sourceIndex < sourceColorIndexEnd)
            {
                LutInterpolator.Interpolate(
                ColorConstants.Clamp(sourceColorChannels[sourceIndex]) * _cyanFactor,
                ColorConstants.Clamp(sourceColorChannels[sourceIndex + 1]) * _magentaFactor,
                ColorConstants.Clamp(sourceColorChannels[sourceIndex + 2]) * _yellowFactor,
                ColorConstants.Clamp(sourceColorChannels[sourceIndex + 3]) * _blackFactor,
                _cube,
                _cubeDimensions,
                out destColorChannels[destIndex], out destColorChannels[destIndex + 1], out destColorChannels[destIndex + 2]);
                sourceIndex += 4;
                destIndex += 3;
            }
        }

        public override void TransformFrom8bitVector(byte[] sourceColorChannels, int sourceIndex, int sourceColorCount, double[] destColorChannels, int destIndex)
        {
            int sourceColorIndexEnd = sourceIndex + sourceColorCount * 4;
            while (sourceIndex < sourceColorIndexEnd)
            {
                // A byte is divided by 255 before scaling, so 255 lands exactly on the last grid
                // index and no clamp is needed; with 33 grid points byte 51 maps to 0.2 × 32 =
                // 6.4.
                LutInterpolator.Interpolate(
                sourceColorChannels[sourceIndex] / 255.0 * _cyanFactor,
                sourceColorChannels[sourceIndex + 1] / 255.0 * _magentaFactor,
                sourceColorChannels[sourceIndex + 2] / 255.0 * _yellowFactor,
                sourceColorChannels[sourceIndex + 3] / 255.0 * _blackFactor,
                _cube,
                _cubeDimensions,
                out destColorChannels[destIndex], out destColorChannels[destIndex + 1], out destColorChannels[destIndex + 2]);
                sourceIndex += 4;
                destIndex += 3;
            }
        }
    }
}
