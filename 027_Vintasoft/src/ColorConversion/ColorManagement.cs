/*
 * Implements two sRGB transforms for the color management framework. GammaDecodeTransform turns
 * gamma-encoded RGB into linear RGB, and RgbToBgrTransform re-encodes linear values and writes
 * them in BGR order. Both walk interleaved three-channel colors and advance the source and
 * destination indexes by 3 per color. For 8-bit input, decoding reads a 256-entry table that the
 * static constructor builds once. For 8-bit output, each encoded value is scaled and rounded to a
 * byte. When a decode is chained before RgbToBgrTransform, the two sRGB curves invert each other,
 * so the pair collapses into a pure 0,1,2 to 2,1,0 channel reorder.
 */
using System.Drawing.Imaging;

using Vintasoft.Imaging.ColorManagement;
using Vintasoft.Imaging.ColorManagement.Icc;

namespace ColorConversion
{
    #region GammaDecodeTransform

    partial class GammaDecodeTransform : ColorTransform
    {
        /// <summary>
        /// sRGB decoding: from the gamma-encoded value to the linear value.
        /// </summary>
        internal static double DecodeGamma(double value)
        {
            // Values up to 0.04045 use the linear segment and larger ones use the power segment;
            // for example 0.5 gives (0.555 / 1.055)^2.4 ≈ 0.214.
            if (value <= 0.04045)
                return value / 12.92;
            return System.Math.Pow((value + 0.055) / 1.055, 2.4);
        }

        /// <summary>
        /// Holds DecodeGamma applied to every 8-bit channel value, indexed by the byte itself, so 8-bit
        /// input needs no per-pixel call to DecodeGamma.
        /// </summary>
        static readonly double[] bit8value;

        /// <summary>
        /// The static constructor runs once, before the type is first used, so the table is
        /// complete before any instance or thread reads it.
        /// </summary>
        static GammaDecodeTransform()
        {
            bit8value = new double[256];
            // Entry i is DecodeGamma(i / 255), so entry 0 maps input 0.0 and entry 255 maps input 1.0.
            for (int i = 0; i < 256; i++)
                bit8value[i] = DecodeGamma(i / (double)255);
        }

        internal GammaDecodeTransform()
            : base(StringTable.lvi(), ColorSpaceFormats.Rgb, ColorSpaceFormats.Rgb)
        {
        }

        /// <summary>
        /// The transform methods read only their arguments and the static table, and they write
        /// nothing shared.
        /// </summary>
        public override bool IsThreadSafe
        {
            get
            {
                return true;
            }
        }

        public override void TransformVector(
            double[] sourceColorChannels, int sourceIndex, int sourceColorCount,
            double[] destColorChannels, int destIndex)
        {
            // sourceColorCount counts colors, not channels; sourceIndex 6 with a count of 2 gives
            // endIndex 12, so channels 6 to 11 are read and the destination needs 6 slots from
            // destIndex.
            int endIndex = sourceIndex + sourceColorCount * 3;
            while (sourceIndex < endIndex)
            {
                destColorChannels[destIndex] = DecodeGamma(sourceColorChannels[sourceIndex]);
                destColorChannels[destIndex + 1] = DecodeGamma(sourceColorChannels[sourceIndex + 1]);
                destColorChannels[destIndex + 2] = DecodeGamma(sourceColorChannels[sourceIndex + 2]);
                sourceIndex += 3;
                destIndex += 3;
            }
        }

        public override void TransformFrom8bitVector(
            byte[] sourceColorChannels, int sourceIndex, int sourceColorCount,
            double[] destColorChannels, int destIndex)
        {
            int endIndex = sourceIndex + sourceColorCount * 3;
            while (sourceIndex < endIndex)
            {
                // A byte indexes the table directly, and its range of 0 to 255 matches the table's
                // 256 entries.
                destColorChannels[destIndex] = bit8value[sourceColorChannels[sourceIndex]];
                destColorChannels[destIndex + 1] = bit8value[sourceColorChannels[sourceIndex + 1]];
                destColorChannels[destIndex + 2] = bit8value[sourceColorChannels[sourceIndex + 2]];
                sourceIndex += 3;
                destIndex += 3;
            }
        }

        public override bool IsInverseTransform(ColorTransform transform)
        {
            // Only a GammaTransform counts as the inverse; any other transform, including another
            // GammaDecodeTransform, gives false.
            if (transform is GammaTransform)
                return true;

            return false;
        }

        public override ColorTransform CreateOptimizedWith(ColorTransform transform)
        {
            // The base class optimization is tried first, and the special case below applies only
            // when it returns null.
            ColorTransform result = base.CreateOptimizedWith(transform);
            if (result != null)
                return result;

            // Decoding followed by RgbToBgrTransform's EncodeGamma cancels the gamma step, so only
            // the channel swap is left.
            if (transform is RgbToBgrTransform)
                return new ChannelsOrderConverterTransform(
                    ColorSpaceType.Rgb,
                    new ColorChannelsOrder(new int[] { 0, 1, 2 }),
                    new ColorChannelsOrder(new int[] { 2, 1, 0 }));

            // Null means these two transforms cannot be merged.
            return null;
        }
    }

    #endregion


    #region RgbToBgrTransform

    partial class RgbToBgrTransform : ColorTransform
    {
        /// <summary>
        /// sRGB encoding: from the linear value to the gamma-encoded value.
        /// </summary>
        internal static double EncodeGamma(double value)
        {
            // The threshold 0.0031308 matches the decode threshold of 0.04045 / 12.92; for example
            // 0.214 gives 1.055 * 0.214^(1/2.4) - 0.055 ≈ 0.5, which undoes the decode example.
            if (value <= 0.0031308)
                return value * 12.92;
            return 1.055 * System.Math.Pow(value, 1.0 / 2.4) - 0.055;
        }

        internal RgbToBgrTransform()
            : base(StringTable.lvh(), ColorSpaceFormats.Rgb, ColorSpaceFormats.Bgr)
        {
        }

        public override bool IsThreadSafe
        {
            get
            {
                // Encoding is a static, stateless calculation, so concurrent calls share no data.
                return true;
            }
        }

        public override void TransformVector(
            double[] sourceColorChannels, int sourceIndex, int sourceColorCount,
            double[] destColorChannels, int destIndex)
        {
            int endIndex = sourceIndex + sourceColorCount * 3;
            while (sourceIndex < endIndex)
            {
                // The first source channel goes to the third destination slot and the third goes
                // to the first, which writes BGR order.
                destColorChannels[destIndex + 2] = EncodeGamma(sourceColorChannels[sourceIndex]);
                destColorChannels[destIndex + 1] = EncodeGamma(sourceColorChannels[sourceIndex + 1]);
                destColorChannels[destIndex] = EncodeGamma(sourceColorChannels[sourceIndex + 2]);
                sourceIndex += 3;
                destIndex += 3;
            }
        }

        public override void TransformTo8bitVector(
            double[] sourceColorChannels, int sourceIndex, int sourceColorCount,
            byte[] destColorChannels, int destIndex)
        {
            // The loop uses the same color-counted bounds as TransformVector; an encoded 0.5
            // becomes 127.5 before rounding.
            int endIndex = sourceIndex + sourceColorCount * 3;
            while (sourceIndex < endIndex)
            {
                // The value is scaled to 0..255 before ColorConstants.RoundToByte turns it into a byte.
                destColorChannels[destIndex + 2] = ColorConstants.RoundToByte(255 * EncodeGamma(sourceColorChannels[sourceIndex]));
                destColorChannels[destIndex + 1] = ColorConstants.RoundToByte(255 * EncodeGamma(sourceColorChannels[sourceIndex + 1]));
                destColorChannels[destIndex] = ColorConstants.RoundToByte(255 * EncodeGamma(sourceColorChannels[sourceIndex + 2]));
                sourceIndex += 3;
                destIndex += 3;
            }
        }
    }

    #endregion

}
