/*
 * Applies a red, a green and a blue curve to packed three-channel colors and writes each result
 * into the mirrored slot, so the output channel order is reversed, as its destination format 2, 1,
 * 0 states. The curves are exposed through getters so CurveTripleInverseTransform can compare them
 * with its own. ThreeCurveTransform creates instances of this type when it folds a channel
 * reversal into its curves.
 */
using Vintasoft.Imaging.ColorManagement;

namespace ColorConversion
{
    internal class CurveTripleTransform : ColorTransform
    {
        internal CurveTripleTransform(ColorSpaceType colorSpace, double[] redCurve, double[] greenCurve, double[] blueCurve)
            : base(string.Empty, new ColorSpaceFormat(colorSpace, 0, 1, 2), new ColorSpaceFormat(colorSpace, 2, 1, 0))
        {
            _redCurve = redCurve;
            _greenCurve = greenCurve;
            _blueCurve = blueCurve;
        }

        /// <summary>
        /// Returns the stored array itself, so a caller that writes into it changes this transform.
        /// </summary>
        internal double[] GetRedCurve()
        {
            return _redCurve;
        }

        internal double[] GetBlueCurve()
        {
            return _blueCurve;
        }

        double[] _redCurve;
        double[] _greenCurve;
        double[] _blueCurve;

        public override bool IsThreadSafe { get { return true; } }

        internal double[] GetGreenCurve()
        {
            return _greenCurve;
        }

        public override void TransformVector(double[] sourceColorChannels, int sourceIndex, int sourceColorCount, double[] destColorChannels, int destIndex)
        {
            // Three channels per color; with a count of zero nothing is written.
            int sourceColorIndexEnd = sourceIndex + sourceColorCount * 3;
            while (sourceIndex < sourceColorIndexEnd)
            {
                // Source (r, g, b) becomes (blue(b), green(g), red(r)): the red result goes to
                // slot 2 and the blue result to slot 0.
                destColorChannels[destIndex + 2] = ColorConstants.EvaluateCurve(sourceColorChannels[sourceIndex], _redCurve);
                destColorChannels[destIndex + 1] = ColorConstants.EvaluateCurve(sourceColorChannels[sourceIndex + 1], _greenCurve);
                destColorChannels[destIndex] = ColorConstants.EvaluateCurve(sourceColorChannels[sourceIndex + 2], _blueCurve);
                sourceIndex += 3;
                destIndex += 3;
            }
        }

        public override void TransformFrom8bitVector(byte[] sourceColorChannels, int sourceIndex, int sourceColorCount, double[] destColorChannels, int destIndex)
        {
            int sourceColorIndexEnd = sourceIndex + sourceColorCount * 3;
            while (sourceIndex < sourceColorIndexEnd)
            {
                // Byte values index the curves directly, so each curve must hold at least 256
                // entries.
                destColorChannels[destIndex + 2] = _redCurve[sourceColorChannels[sourceIndex]];
                destColorChannels[destIndex + 1] = _greenCurve[sourceColorChannels[sourceIndex + 1]];
                destColorChannels[destIndex] = _blueCurve[sourceColorChannels[sourceIndex + 2]];
                sourceIndex += 3;
                destIndex += 3;
            }
        }

        public override void TransformTo8bitVector(double[] sourceColorChannels, int sourceIndex, int sourceColorCount, byte[] destColorChannels, int destIndex)
        {
            int sourceColorIndexEnd = sourceIndex + sourceColorCount * 3;
            while (sourceIndex < sourceColorIndexEnd)
            {
                // Same mirrored placement as TransformVector, with EvaluateCurveTo8Bit producing
                // each output byte.
                destColorChannels[destIndex + 2] = ColorConstants.EvaluateCurveTo8Bit(sourceColorChannels[sourceIndex], _redCurve);
                destColorChannels[destIndex + 1] = ColorConstants.EvaluateCurveTo8Bit(sourceColorChannels[sourceIndex + 1], _greenCurve);
                destColorChannels[destIndex] = ColorConstants.EvaluateCurveTo8Bit(sourceColorChannels[sourceIndex + 2], _blueCurve);
                sourceIndex += 3;
                destIndex += 3;
            }
        }
    }
}
