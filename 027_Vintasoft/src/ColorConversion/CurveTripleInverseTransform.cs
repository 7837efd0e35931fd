/*
 * Applies three per-channel curves to packed three-channel colors while reversing the channel
 * order, reading red from the third source slot and blue from the first. It takes input laid out
 * the way CurveTripleTransform writes it (blue, green, red) and returns it in red, green, blue
 * order. ThreeCurveTransform builds one from its own curves to test, through IsInverseTransform,
 * whether a following CurveTripleTransform undoes it.
 */
using Vintasoft.Imaging.ColorManagement;

namespace ColorConversion
{
    internal class CurveTripleInverseTransform : ColorTransform
    {
        internal CurveTripleInverseTransform(ColorSpaceType colorSpace, double[] redCurve, double[] greenCurve, double[] blueCurve)
            : base(string.Empty, new ColorSpaceFormat(colorSpace, 0, 1, 2), new ColorSpaceFormat(colorSpace, 0, 1, 2))
        {
            _redCurve = redCurve;
            _greenCurve = greenCurve;
            _blueCurve = blueCurve;
        }

        double[] _redCurve;
        double[] _greenCurve;
        double[] _blueCurve;

        public override bool IsThreadSafe { get { return true; } }

        public override void TransformVector(double[] sourceColorChannels, int sourceIndex, int sourceColorCount, double[] destColorChannels, int destIndex)
        {
            int sourceColorIndexEnd = sourceIndex + sourceColorCount * 3;
            while (sourceIndex < sourceColorIndexEnd)
            {
                // For source (b, g, r) the output is (red(r), green(g), blue(b)): slot 2 feeds the
                // red curve and slot 0 the blue one.
                destColorChannels[destIndex] = ColorConstants.EvaluateCurve(sourceColorChannels[sourceIndex + 2], _redCurve);
                destColorChannels[destIndex + 1] = ColorConstants.EvaluateCurve(sourceColorChannels[sourceIndex + 1], _greenCurve);
                destColorChannels[destIndex + 2] = ColorConstants.EvaluateCurve(sourceColorChannels[sourceIndex], _blueCurve);
                sourceIndex += 3;
                destIndex += 3;
            }
        }

        public override void TransformFrom8bitVector(byte[] sourceColorChannels, int sourceIndex, int sourceColorCount, double[] destColorChannels, int destIndex)
        {
            int sourceColorIndexEnd = sourceIndex + sourceColorCount * 3;
            while (sourceIndex < sourceColorIndexEnd)
            {
                // Each byte indexes a curve directly, so every curve needs at least 256 entries.
                destColorChannels[destIndex] = _redCurve[sourceColorChannels[sourceIndex + 2]];
                destColorChannels[destIndex + 1] = _greenCurve[sourceColorChannels[sourceIndex + 1]];
                destColorChannels[destIndex + 2] = _blueCurve[sourceColorChannels[sourceIndex]];
                sourceIndex += 3;
                destIndex += 3;
            }
        }

        public override void TransformTo8bitVector(double[] sourceColorChannels, int sourceIndex, int sourceColorCount, byte[] destColorChannels, int destIndex)
        {
            int sourceColorIndexEnd = sourceIndex + sourceColorCount * 3;
            while (sourceIndex < sourceColorIndexEnd)
            {
                // The 8-bit writer uses the same swapped mapping as TransformVector, with
                // EvaluateCurveTo8Bit producing each byte.
                destColorChannels[destIndex] = ColorConstants.EvaluateCurveTo8Bit(sourceColorChannels[sourceIndex + 2], _redCurve);
                destColorChannels[destIndex + 1] = ColorConstants.EvaluateCurveTo8Bit(sourceColorChannels[sourceIndex + 1], _greenCurve);
                destColorChannels[destIndex + 2] = ColorConstants.EvaluateCurveTo8Bit(sourceColorChannels[sourceIndex], _blueCurve);
                sourceIndex += 3;
                destIndex += 3;
            }
        }

        public override bool IsInverseTransform(ColorTransform transform)
        {
            // Only a CurveTripleTransform can match; each of its curves must be an inverse, as
            // judged by ColorConstants.AreInverseCurves, of the curve for the same color here, and
            // the check stops at the first pair that fails.
            CurveTripleTransform curveTransform = transform as CurveTripleTransform;
            if (curveTransform == null)
                return false;

            if (!ColorConstants.AreInverseCurves(_redCurve, curveTransform.GetRedCurve()))
                return false;

            if (!ColorConstants.AreInverseCurves(_greenCurve, curveTransform.GetGreenCurve()))
                return false;

            if (!ColorConstants.AreInverseCurves(_blueCurve, curveTransform.GetBlueCurve()))
                return false;

            return true;
        }
    }
}
