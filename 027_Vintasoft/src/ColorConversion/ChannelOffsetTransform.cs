/*
 * Shifts each of three color channels by a fixed per-channel offset and clamps the result, for
 * single colors and for packed runs of colors. The offsets are read once from an XyzVector in the
 * constructor and are only read after that. IsInverseTransform and IsIdentity compare offsets
 * within a tolerance of 0.0001. CreateOptimizedWith folds two consecutive offset transforms into
 * one whose offsets are the sums.
 */
using System;

using Vintasoft.Imaging.ColorManagement;

namespace ColorConversion
{
    internal partial class ChannelOffsetTransform : ColorTransform
    {
        internal ChannelOffsetTransform(ColorSpaceType sourceColorSpace, ColorSpaceType destColorSpace, XyzVector offset)
            : base(string.Empty, new ColorSpaceFormat(sourceColorSpace, new ColorChannelsOrder(3)), new ColorSpaceFormat(destColorSpace, new ColorChannelsOrder(3)))
        {
            _xOffset = offset.GetX();
            _yOffset = offset.GetY();
            _zOffset = offset.GetZ();
        }

        double _xOffset;
        double _yOffset;
        double _zOffset;

        public override bool IsThreadSafe { get { return true; } }

        /// <summary>
        /// Example: source (0.5, 0.5, 0.5) with offsets (0.1, 0, -0.2) gives (0.6, 0.5, 0.3) before
        /// ColorConstants.Clamp.
        /// </summary>
        public override void Transform(double[] sourceColorChannels, double[] destColorChannels)
        {
            destColorChannels[0] = ColorConstants.Clamp(sourceColorChannels[0] + _xOffset);
            destColorChannels[1] = ColorConstants.Clamp(sourceColorChannels[1] + _yOffset);
            destColorChannels[2] = ColorConstants.Clamp(sourceColorChannels[2] + _zOffset);
        }

        public override void TransformVector(double[] sourceColorChannels, int sourceIndex, int sourceColorCount, double[] destColorChannels, int destIndex)
        {
            // Colors are packed three channels each, so the end index is count times 3; a count of
            // zero runs no iteration and leaves the destination untouched.
            int sourceColorIndexEnd = sourceIndex + sourceColorCount * 3;
            while (sourceIndex < sourceColorIndexEnd)
            {
                destColorChannels[destIndex] = ColorConstants.Clamp(sourceColorChannels[sourceIndex] + _xOffset);
                destColorChannels[destIndex + 1] = ColorConstants.Clamp(sourceColorChannels[sourceIndex + 1] + _yOffset);
                destColorChannels[destIndex + 2] = ColorConstants.Clamp(sourceColorChannels[sourceIndex + 2] + _zOffset);
                sourceIndex += 3;
                destIndex += 3;
            }
        }

        public override bool IsInverseTransform(ColorTransform transform)
        {
            ChannelOffsetTransform offsetTransform = transform as ChannelOffsetTransform;
            if (offsetTransform == null)
                return false;

            // Two offset transforms cancel when their offsets add to about zero on every channel,
            // e.g. (0.1, 0, -0.2) and (-0.1, 0, 0.2); a transform of any other type is never
            // reported as an inverse.
            return Math.Abs(_xOffset + offsetTransform._xOffset) <= 0.0001 &&
                Math.Abs(_yOffset + offsetTransform._yOffset) <= 0.0001 &&
                Math.Abs(_zOffset + offsetTransform._zOffset) <= 0.0001;
        }

        public override bool IsIdentity()
        {
            return Math.Abs(_xOffset) <= 0.0001 &&
                Math.Abs(_yOffset) <= 0.0001 &&
                Math.Abs(_zOffset) <= 0.0001;
        }

        public override ColorTransform CreateOptimizedWith(ColorTransform transform)
        {
            // The base class gets the first chance to merge; the offset-specific merge is tried
            // only when it returns null.
            ColorTransform result = base.CreateOptimizedWith(transform);
            if (result != null)
                return result;

            ChannelOffsetTransform offsetTransform = transform as ChannelOffsetTransform;
            if (offsetTransform == null)
                return null;

            // Offsets add: 0.1 followed by 0.05 on a channel becomes a single offset of 0.15, and
            // the merged transform runs from this transform's source color space to the other's
            // destination color space.
            XyzVector offset = new XyzVector(
                _xOffset + offsetTransform._xOffset,
                _yOffset + offsetTransform._yOffset,
                _zOffset + offsetTransform._zOffset);
            return new ChannelOffsetTransform(SourceColorFormat.ColorSpace, offsetTransform.DestColorFormat.ColorSpace, offset);
        }
    }
}
