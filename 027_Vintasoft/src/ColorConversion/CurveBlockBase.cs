/*
 * Base for curve blocks: GetForwardCurve gives a sampled forward curve, and TryGetCurveValues
 * gives curve values or returns false when it cannot produce them.
 */
using System;

namespace ColorConversion
{
    internal abstract class CurveBlockBase : TypedImageBlock
    {
        internal CurveBlockBase(Vintasoft.Imaging.Codecs.ImageFiles.ImageFileSource source,
            long offset, long length, FourCcCode type) :
            base(source, offset, length, type)
        { }

        internal abstract double[] GetForwardCurve();

        internal abstract Boolean TryGetCurveValues(out double[] values);
    }
}
