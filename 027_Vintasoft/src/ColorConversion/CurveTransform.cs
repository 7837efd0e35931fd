/*
 * Maps each value of a single-channel color through one curve, with one loop for double input and
 * output, one reading bytes and one writing bytes. Colors are one value wide, so source and
 * destination indexes advance by one and the end index is start plus count.
 */
using Vintasoft.Imaging.ColorManagement;

namespace ColorConversion
{
    internal class CurveTransform : ColorTransform
    {
        internal CurveTransform(ColorSpaceType colorSpace, double[] curve)
            : base(string.Empty, new ColorSpaceFormat(colorSpace, new ColorChannelsOrder(1)), new ColorSpaceFormat(colorSpace, new ColorChannelsOrder(1)))
        {
            // The caller's array is stored by reference, so later changes to it show up in this
            // transform.
            _curve = curve;
        }

        double[] _curve;

        public override bool IsThreadSafe { get { return true; } }

        public override void TransformVector(double[] sourceColorChannels, int sourceIndex, int sourceColorCount, double[] destColorChannels, int destIndex)
        {
            int sourceColorIndexEnd = sourceIndex + sourceColorCount;
            while (sourceIndex < sourceColorIndexEnd)
            {
                destColorChannels[destIndex] = ColorConstants.EvaluateCurve(sourceColorChannels[sourceIndex], _curve);
                sourceIndex++;
                destIndex++;
            }
        }

        public override void TransformFrom8bitVector(byte[] sourceColorChannels, int sourceIndex, int sourceColorCount, double[] destColorChannels, int destIndex)
        {
            int sourceColorIndexEnd = sourceIndex + sourceColorCount;
            while (sourceIndex < sourceColorIndexEnd)
            {
                // The byte value is used directly as an index into the curve, so this path needs a
                // curve with at least 256 entries and does not call EvaluateCurve.
                destColorChannels[destIndex] = _curve[sourceColorChannels[sourceIndex]];
                sourceIndex++;
                destIndex++;
            }
        }

        public override void TransformTo8bitVector(double[] sourceColorChannels, int sourceIndex, int sourceColorCount, byte[] destColorChannels, int destIndex)
        {
            int sourceColorIndexEnd = sourceIndex + sourceColorCount;
            while (sourceIndex < sourceColorIndexEnd)
            {
                destColorChannels[destIndex] = ColorConstants.EvaluateCurveTo8Bit(sourceColorChannels[sourceIndex], _curve);
                sourceIndex++;
                destIndex++;
            }
        }
    }
}
