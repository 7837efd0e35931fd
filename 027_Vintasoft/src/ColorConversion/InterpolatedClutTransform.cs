/*
 * Converts four-channel colors to three-channel colors by interpolating in a lookup cube that is
 * passed to LutInterpolator together with one grid dimension. The cube array and the dimension are
 * kept as given and only read. Both vector paths interpolate a color once and then copy its result
 * to every directly following color with the same four input values, so a run of equal pixels
 * costs one interpolation.
 */
using Vintasoft.Imaging.ColorManagement;

namespace ColorConversion
{
    internal class InterpolatedClutTransform : ColorTransform
    {
        internal InterpolatedClutTransform(ColorSpaceType sourceColorSpace, ColorSpaceType destColorSpace, double[][] cube, int cubeDimension)
            : base(string.Empty, new ColorSpaceFormat(sourceColorSpace, new ColorChannelsOrder(4)), new ColorSpaceFormat(destColorSpace, new ColorChannelsOrder(3)))
        {
            // The cube is stored by reference, so later changes by the caller are seen by this
            // transform.
            _cube = cube;
            _cubeDimension = cubeDimension;
        }

        double[][] _cube;
        int _cubeDimension;

        public override bool IsThreadSafe { get { return true; } }

        public override void Transform(double[] sourceColorChannels, double[] destColorChannels)
        {
            // In this single-color path all four channels are clamped, as in
            // TransformVector.
            LutInterpolator.Interpolate(
                    ColorConstants.Clamp(sourceColorChannels[0]),
                    ColorConstants.Clamp(sourceColorChannels[1]),
                    ColorConstants.Clamp(sourceColorChannels[2]),
                    ColorConstants.Clamp(sourceColorChannels[3]),
                    _cube,
                    _cubeDimension,
                    out destColorChannels[0], out destColorChannels[1], out destColorChannels[2]);
        }

        public override void TransformVector(double[] sourceColorChannels, int sourceIndex, int sourceColorCount, double[] destColorChannels, int destIndex)
        {
            // Source colors take four slots and destination colors three, so the two indexes
            // advance by different amounts.
            int sourceColorIndexEnd = sourceIndex + sourceColorCount * 4;
            while (sourceIndex < sourceColorIndexEnd)
            {
                LutInterpolator.Interpolate(
                    ColorConstants.Clamp(sourceColorChannels[sourceIndex]),
                    ColorConstants.Clamp(sourceColorChannels[sourceIndex + 1]),
                    ColorConstants.Clamp(sourceColorChannels[sourceIndex + 2]),
                    ColorConstants.Clamp(sourceColorChannels[sourceIndex + 3]),
                    _cube,
                    _cubeDimension,
                    out destColorChannels[destIndex],
                    out destColorChannels[destIndex + 1],
                    out destColorChannels[destIndex + 2]);
                // Steps past the interpolated color so the run check below compares the next color
                // with it.
                sourceIndex += 4;
                destIndex += 3;

                // are there equal colors?
                while (sourceIndex < sourceColorIndexEnd &&
                    sourceColorChannels[sourceIndex] == sourceColorChannels[sourceIndex - 4] &&
                    sourceColorChannels[sourceIndex + 1] == sourceColorChannels[sourceIndex + 1 - 4] &&
                    sourceColorChannels[sourceIndex + 2] == sourceColorChannels[sourceIndex + 2 - 4] &&
                    sourceColorChannels[sourceIndex + 3] == sourceColorChannels[sourceIndex + 3 - 4])
                {
                    // The run check compares with the previous source color, four slots back,
                    // using raw values rather than clamped ones, and tests the end index first so
                    // it never reads past the last color; on a match the previous three outputs
                    // are copied instead of calling LutInterpolator again. Example: colors A, A,
                    // A, B interpolate A once, copy it twice, then interpolate B.
                    sourceIndex += 4;
                    destColorChannels[destIndex] = destColorChannels[destIndex - 3];
                    destColorChannels[destIndex + 1] = destColorChannels[destIndex + 1 - 3];
                    destColorChannels[destIndex + 2] = destColorChannels[destIndex + 2 - 3];
                    destIndex += 3;
                }
            }
        }

        public override void TransformFrom8bitVector(byte[] sourceColorChannels, int sourceIndex, int sourceColorCount, double[] destColorChannels, int destIndex)
        {
            int sourceColorIndexEnd = sourceIndex + sourceColorCount * 4;
            while (sourceIndex < sourceColorIndexEnd)
            {
                // Bytes are divided by 255 to reach 0..1, so no clamp is needed: 0 maps to 0.0 and
                // 255 to 1.0.
                LutInterpolator.Interpolate(
                    sourceColorChannels[sourceIndex] / 255.0,
                    sourceColorChannels[sourceIndex + 1] / 255.0,
                    sourceColorChannels[sourceIndex + 2] / 255.0,
                    sourceColorChannels[sourceIndex + 3] / 255.0,
                    _cube,
                    _cubeDimension,
                    out destColorChannels[destIndex],
                    out destColorChannels[destIndex + 1],
                    out destColorChannels[destIndex + 2]);
                sourceIndex += 4;
                destIndex += 3;

                // are there equal colors?
                while (sourceIndex < sourceColorIndexEnd &&
                    sourceColorChannels[sourceIndex] == sourceColorChannels[sourceIndex - 4] &&
                    sourceColorChannels[sourceIndex + 1] == sourceColorChannels[sourceIndex + 1 - 4] &&
                    sourceColorChannels[sourceIndex + 2] == sourceColorChannels[sourceIndex + 2 - 4] &&
                    sourceColorChannels[sourceIndex + 3] == sourceColorChannels[sourceIndex + 3 - 4])
                {
                    // Byte colors are compared exactly, so equal pixels in 8-bit images reuse the
                    // previous result just as in TransformVector.
                    sourceIndex += 4;
                    destColorChannels[destIndex] = destColorChannels[destIndex - 3];
                    destColorChannels[destIndex + 1] = destColorChannels[destIndex + 1 - 3];
                    destColorChannels[destIndex + 2] = destColorChannels[destIndex + 2 - 3];
                    destIndex += 3;
                }
            }
        }
    }
}
