/*
 * Applies one curve to each channel of packed three-channel colors, keeping the channel order, and
 * can fold itself together with a following channel reversal or a following CurveTripleTransform.
 * The three curve arrays are set in the constructor and then only read. Helper factories build
 * CurveTripleTransform and CurveTripleInverseTransform instances from the same curves in different
 * orders, and CreateOptimizedWith uses them to replace a two-step chain with one transform.
 */
using Vintasoft.Imaging.ColorManagement;

namespace ColorConversion
{
    internal partial class ThreeCurveTransform : ColorTransform
    {
        /// <summary>
        /// A reversal of the channel order followed by these curves.
        /// </summary>
        internal CurveTripleTransform WithReversedChannels()
        {
            // Example: with curves f1, f2, f3 and source (a, b, c), the result is (f1(c), f2(b),
            // f3(a)), since CurveTripleTransform writes its red curve's result to the last slot.
            return new CurveTripleTransform(SourceColorFormat.ColorSpace, _thirdCurve, _secondCurve, _firstCurve);
        }

        internal ThreeCurveTransform(ColorSpaceType sourceColorSpace, ColorSpaceType destColorSpace, double[] firstCurve, double[] secondCurve, double[] thirdCurve)
            : base(string.Empty, new ColorSpaceFormat(sourceColorSpace, new ColorChannelsOrder(3)), new ColorSpaceFormat(destColorSpace, new ColorChannelsOrder(3)))
        {
            _firstCurve = firstCurve;
            _secondCurve = secondCurve;
            _thirdCurve = thirdCurve;
        }

        /// <summary>
        /// The same curves followed by a reversal of the channel order.
        /// </summary>
        CurveTripleTransform CreateReversedTransform()
        {
            // Example: source (a, b, c) gives (f3(c), f2(b), f1(a)), the curve outputs in reversed
            // order.
            return new CurveTripleTransform(SourceColorFormat.ColorSpace, _firstCurve, _secondCurve, _thirdCurve);
        }

        /// <summary>
        /// The transform that undoes these curves.
        /// </summary>
        CurveTripleInverseTransform CreateInverseTransform()
        {
            // The inverse type reads its input reversed, so it is used only to ask whether a
            // following CurveTripleTransform carries inverse curves.
            return new CurveTripleInverseTransform(SourceColorFormat.ColorSpace, _firstCurve, _secondCurve, _thirdCurve);
        }

        #region Fields

        double[] _firstCurve;
        double[] _secondCurve;
        double[] _thirdCurve;

        #endregion


        #region Properties

        public override bool IsThreadSafe { get { return true; } }

        #endregion


        #region Methods

        public override void TransformVector(double[] sourceColorChannels, int sourceIndex, int sourceColorCount, double[] destColorChannels, int destIndex)
        {
            int sourceColorIndexEnd = sourceIndex + sourceColorCount * 3;
            while (sourceIndex < sourceColorIndexEnd)
            {
                destColorChannels[destIndex] = ColorConstants.EvaluateCurve(sourceColorChannels[sourceIndex], _firstCurve);
                destColorChannels[destIndex + 1] = ColorConstants.EvaluateCurve(sourceColorChannels[sourceIndex + 1], _secondCurve);
                destColorChannels[destIndex + 2] = ColorConstants.EvaluateCurve(sourceColorChannels[sourceIndex + 2], _thirdCurve);
                sourceIndex += 3;
                destIndex += 3;
            }
        }

        public override void TransformFrom8bitVector(byte[] sourceColorChannels, int sourceIndex, int sourceColorCount, double[] destColorChannels, int destIndex)
        {
            int sourceColorIndexEnd = sourceIndex + sourceColorCount * 3;
            while (sourceIndex < sourceColorIndexEnd)
            {
                // Bytes index the curves directly, so each curve needs at least 256 entries.
                destColorChannels[destIndex] = _firstCurve[sourceColorChannels[sourceIndex]];
                destColorChannels[destIndex + 1] = _secondCurve[sourceColorChannels[sourceIndex + 1]];
                destColorChannels[destIndex + 2] = _thirdCurve[sourceColorChannels[sourceIndex + 2]];
                sourceIndex += 3;
                destIndex += 3;
            }
        }

        public override void TransformTo8bitVector(double[] sourceColorChannels, int sourceIndex, int sourceColorCount, byte[] destColorChannels, int destIndex)
        {
            int sourceColorIndexEnd = sourceIndex + sourceColorCount * 3;
            while (sourceIndex < sourceColorIndexEnd)
            {
                destColorChannels[destIndex] = ColorConstants.EvaluateCurveTo8Bit(sourceColorChannels[sourceIndex], _firstCurve);
                destColorChannels[destIndex + 1] = ColorConstants.EvaluateCurveTo8Bit(sourceColorChannels[sourceIndex + 1], _secondCurve);
                destColorChannels[destIndex + 2] = ColorConstants.EvaluateCurveTo8Bit(sourceColorChannels[sourceIndex + 2], _thirdCurve);
                sourceIndex += 3;
                destIndex += 3;
            }
        }

        public override bool IsInverseTransform(ColorTransform transform)
        {
            ThreeCurveTransform ct = transform as ThreeCurveTransform;
            if (ct == null)
                return false;

            // Only another ThreeCurveTransform qualifies, compared curve by curve in the same
            // position; the first failing pair returns false.
            if (!ColorConstants.AreInverseCurves(_firstCurve, ct._firstCurve))
                return false;

            if (!ColorConstants.AreInverseCurves(_secondCurve, ct._secondCurve))
                return false;

            if (!ColorConstants.AreInverseCurves(_thirdCurve, ct._thirdCurve))
                return false;

            return true;
        }

        public override bool IsIdentity()
        {
            // IsIdentityCurve must hold for all three curves; the first failure returns false.
            if (!ColorConstants.IsIdentityCurve(_firstCurve))
                return false;

            if (!ColorConstants.IsIdentityCurve(_secondCurve))
                return false;

            if (!ColorConstants.IsIdentityCurve(_thirdCurve))
                return false;

            return true;
        }

        public override ColorTransform CreateOptimizedWith(ColorTransform transform)
        {
            // The base class's merge is tried first; the cases below apply only when it returns
            // null.
            ColorTransform result = base.CreateOptimizedWith(transform);
            if (result != null)
                return result;

            if (transform is ChannelsOrderConverterTransform)
            {
                // A reversing order converter after these curves becomes one CurveTripleTransform
                // that applies the curves and reverses in a single pass; a non-reversing converter
                // falls through to null.
                if ((transform as ChannelsOrderConverterTransform).IsReverseOrder())
                    return CreateReversedTransform();
            }
            else if (transform is CurveTripleTransform)
            {
                // If the following CurveTripleTransform carries inverses of these curves, the
                // curves cancel and only its channel reversal remains, so the pair is replaced by
                // a plain 0, 1, 2 to 2, 1, 0 order converter: (a, b, c) ends as (c, b, a).
                CurveTripleInverseTransform inverseTransform = CreateInverseTransform();
                if (inverseTransform.IsInverseTransform(transform))
                {
                    ColorSpaceType colorSpace = SourceColorFormat.ColorSpace;
                    ColorChannelsOrder sourceOrder = new ColorChannelsOrder(new int[] { 0, 1, 2 });
                    return new ChannelsOrderConverterTransform(colorSpace, sourceOrder, new ColorChannelsOrder(new int[] { 2, 1, 0 }));
                }
            }
            // Null tells the caller that no combined transform could be made.
            return null;
        }

        #endregion
    }
}
