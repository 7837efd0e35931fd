/*
 * Applies one curve to each channel of packed four-channel colors, keeping the channel order, in
 * double-to-double, byte-to-double and double-to-byte variants. The four curve arrays are kept as
 * given and only read. IsInverseTransform matches only another FourCurveTransform whose curves
 * invert these channel by channel, and IsIdentity holds only when all four curves are identity
 * curves.
 */
using Vintasoft.Imaging.ColorManagement;

namespace ColorConversion
{
    internal class FourCurveTransform : ColorTransform
    {
        internal FourCurveTransform(ColorSpaceType colorSpace, double[] firstCurve, double[] secondCurve, double[] thirdCurve, double[] fourthCurve)
            : base(string.Empty, new ColorSpaceFormat(colorSpace, new ColorChannelsOrder(4)), new ColorSpaceFormat(colorSpace, new ColorChannelsOrder(4)))
        {
            _firstCurve = firstCurve;
            _secondCurve = secondCurve;
            _thirdCurve = thirdCurve;
            _fourthCurve = fourthCurve;
        }

        double[] _firstCurve;
        double[] _secondCurve;
        double[] _thirdCurve;
        double[] _fourthCurve;

        public override bool IsThreadSafe { get { return true; } }

        public override void TransformVector(double[] sourceColorChannels, int sourceIndex, int sourceColorCount, double[] destColorChannels, int destIndex)
        {
            // Four channels per color: 10 colors starting at index 8 end at 8 + 40 = 48.
            int sourceColorIndexEnd = sourceIndex + sourceColorCount * 4;
            while (sourceIndex < sourceColorIndexEnd)
            {
                // Channel k of the source goes through curve k and lands in channel k of the
                // destination; no reordering happens here.
                destColorChannels[destIndex] = ColorConstants.EvaluateCurve(sourceColorChannels[sourceIndex], _firstCurve);
                destColorChannels[destIndex + 1] = ColorConstants.EvaluateCurve(sourceColorChannels[sourceIndex + 1], _secondCurve);
                destColorChannels[destIndex + 2] = ColorConstants.EvaluateCurve(sourceColorChannels[sourceIndex + 2], _thirdCurve);
                destColorChannels[destIndex + 3] = ColorConstants.EvaluateCurve(sourceColorChannels[sourceIndex + 3], _fourthCurve);
                // Both indexes step by four because source and destination share the four-channel
                // layout.
                sourceIndex += 4;
                destIndex += 4;
            }
        }

        public override void TransformFrom8bitVector(byte[] sourceColorChannels, int sourceIndex, int sourceColorCount, double[] destColorChannels, int destIndex)
        {
            int sourceColorIndexEnd = sourceIndex + sourceColorCount * 4;
            while (sourceIndex < sourceColorIndexEnd)
            {
                // Bytes index the curves directly instead of going through EvaluateCurve, so each
                // curve needs at least 256 entries.
                destColorChannels[destIndex] = _firstCurve[sourceColorChannels[sourceIndex]];
                destColorChannels[destIndex + 1] = _secondCurve[sourceColorChannels[sourceIndex + 1]];
                destColorChannels[destIndex + 2] = _thirdCurve[sourceColorChannels[sourceIndex + 2]];
                destColorChannels[destIndex + 3] = _fourthCurve[sourceColorChannels[sourceIndex + 3]];
                sourceIndex += 4;
                destIndex += 4;
            }
        }

        public override void TransformTo8bitVector(double[] sourceColorChannels, int sourceIndex, int sourceColorCount, byte[] destColorChannels, int destIndex)
        {
            int sourceColorIndexEnd = sourceIndex + sourceColorCount * 4;
            while (sourceIndex < sourceColorIndexEnd)
            {
                // EvaluateCurveTo8Bit turns each curve result straight into a byte, so no
                // intermediate double buffer is needed.
                destColorChannels[destIndex] = ColorConstants.EvaluateCurveTo8Bit(sourceColorChannels[sourceIndex], _firstCurve);
                destColorChannels[destIndex + 1] = ColorConstants.EvaluateCurveTo8Bit(sourceColorChannels[sourceIndex + 1], _secondCurve);
                destColorChannels[destIndex + 2] = ColorConstants.EvaluateCurveTo8Bit(sourceColorChannels[sourceIndex + 2], _thirdCurve);
                destColorChannels[destIndex + 3] = ColorConstants.EvaluateCurveTo8Bit(sourceColorChannels[sourceIndex + 3], _fourthCurve);
                sourceIndex += 4;
                destIndex += 4;
            }
        }

        public override bool IsInverseTransform(ColorTransform transform)
        {
            FourCurveTransform curveTransform = transform as FourCurveTransform;
            if (curveTransform == null)
                return false;

            // The first curve is compared with the other transform's first curve, the second with
            // its second and so on, and the first mismatch returns false without checking the
            // rest.
            if (!ColorConstants.AreInverseCurves(_firstCurve, curveTransform._firstCurve))
                return false;

            if (!ColorConstants.AreInverseCurves(_secondCurve, curveTransform._secondCurve))
                return false;

            if (!ColorConstants.AreInverseCurves(_thirdCurve, curveTransform._thirdCurve))
                return false;

            if (!ColorConstants.AreInverseCurves(_fourthCurve, curveTransform._fourthCurve))
                return false;

            return true;
        }

        public override bool IsIdentity()
        {
            // Each curve is tested by ColorConstants.IsIdentityCurve in order; one non-identity
            // curve is enough to return false.
            if (!ColorConstants.IsIdentityCurve(_firstCurve))
                return false;

            if (!ColorConstants.IsIdentityCurve(_secondCurve))
                return false;

            if (!ColorConstants.IsIdentityCurve(_thirdCurve))
                return false;

            if (!ColorConstants.IsIdentityCurve(_fourthCurve))
                return false;

            return true;
        }
    }
}
