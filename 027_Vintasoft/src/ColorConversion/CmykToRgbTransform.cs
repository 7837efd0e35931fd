/*
 * Converts CMYK colors to RGB with a per-channel product: each RGB channel is (1 - ink) times (1 -
 * black). The vector methods walk the source four channels per color and the destination three per
 * color. Each calls the overload that matches its element types, so byte input is divided by 255
 * first and byte output is scaled by 255 and rounded in Blend_Cmyk2. Transform handles a single
 * color, reading channels 0 to 3 and writing 0 to 2.
 */
using System;
using Vintasoft.Imaging;
using Vintasoft.Imaging.ColorManagement;

namespace ColorConversion
{
    /// <summary>
    /// Convert the CMYK values to RGB values.
    /// </summary>
    internal partial class CmykToRgbTransform : ColorTransform
    {
        /// <summary>
        /// Converts a CMYK color (0..1) to RGB (0..1): each channel is (1 - ink) * (1 - black).
        /// </summary>
        static void Cmyk2RgbDoNotUse(double c, double m, double y, double k, out double r, out double g, out double b)
        {
            // Each input passes through ColorConstants.Clamp before use. Example: c=0.2, m=0.5,
            // y=0, k=0.1 gives white 0.9, so r=0.72, g=0.45, b=0.9; k=1 makes all three 0 whatever
            // the inks.
            double white = 1.0 - ColorConstants.Clamp(k);
            r = (1.0 - ColorConstants.Clamp(c)) * white;
            g = (1.0 - ColorConstants.Clamp(m)) * white;
            b = (1.0 - ColorConstants.Clamp(y)) * white;
        }

        /// <summary>
        /// Byte-in, double-out form used by TransformFrom8bitVector: 255 maps to 1.0, so c=255
        /// gives r=0 for any k.
        /// </summary>
        static void Cmyk2RgbDoNotUse(byte c, byte m, byte y, byte k, out double r, out double g, out double b)
        {
            Cmyk2RgbDoNotUse(c / 255.0, m / 255.0, y / 255.0, k / 255.0, out r, out g, out b);
        }

        /// <summary>
        /// Byte-in, byte-out form used by Transform8bitVector: scales the inputs to 0..1 and hands
        /// them to Blend_Cmyk2, so the only rounding happens once, on the final product.
        /// </summary>
        internal static void Cmyk2RgbDoNotUse(byte c, byte m, byte y, byte k, out byte r, out byte g, out byte b)
        {
            Blend_Cmyk2(c / 255.0, m / 255.0, y / 255.0, k / 255.0, out r, out g, out b);
        }

        /// <summary>
        /// Double-in, byte-out step shared by TransformTo8bitVector and the byte-to-byte overload:
        /// it computes the double result, multiplies it by 255 and passes it to
        /// ColorConstants.RoundToByte. Example: c=0.2, m=0, y=1, k=0 gives r=0.8*255=204, g=255,
        /// b=0.
        /// </summary>
        static void Blend_Cmyk2(double c, double m, double y, double k, out byte r, out byte g, out byte b)
        {
            double red, green, blue;
            Cmyk2RgbDoNotUse(c, m, y, k, out red, out green, out blue);
            r = ColorConstants.RoundToByte(red * 255.0);
            g = ColorConstants.RoundToByte(green * 255.0);
            b = ColorConstants.RoundToByte(blue * 255.0);
        }

        internal CmykToRgbTransform()
            : base(ColorManagementResources.CmykToRgbColorTransformDescription,
        ColorSpaceFormats.Cmyk, ColorSpaceFormats.Rgb)
        {
        }



        /// <summary>
        /// Reported as true because every conversion here uses only locals and static helpers; no
        /// instance state is written during a call.
        /// </summary>
        public override bool IsThreadSafe
        {
            get
            {
                return true;
            }
        }



        public override void Transform(double[] sourceColorChannels, double[] destColorChannels)
        {
            double c = sourceColorChannels[0];
            double m = sourceColorChannels[1];
            double y = sourceColorChannels[2];
            double k = sourceColorChannels[3];

            Cmyk2RgbDoNotUse(c, m, y, k, out destColorChannels[0], out destColorChannels[1], out destColorChannels[2]);
        }

        public override void TransformVector(
            double[] sourceColorChannels,
            int sourceIndex,
            int sourceColorCount,
            double[] destColorChannels,
            int destIndex)
        {
            // end is one past the last source channel at four channels per color. A count of 0
            // skips the loop, and an array shorter than the walk raises IndexOutOfRangeException
            // after the earlier colors have already been written.
            int end = sourceIndex + (sourceColorCount * 4);
            while (sourceIndex < end)
            {
                double c = sourceColorChannels[sourceIndex];
                double m = sourceColorChannels[sourceIndex + 1];
                double y = sourceColorChannels[sourceIndex + 2];
                double k = sourceColorChannels[sourceIndex + 3];

                Cmyk2RgbDoNotUse(c, m, y, k,
                    out destColorChannels[destIndex], out destColorChannels[destIndex + 1], out destColorChannels[destIndex + 2]);

                sourceIndex += 4;
                destIndex += 3;
            }
        }



        /// <summary>
        /// Same layout as TransformVector, but byte channels select the byte-in, double-out
        /// overload, so source values 0..255 yield RGB values 0..1.
        /// </summary>
        public override void TransformFrom8bitVector(
            byte[] sourceColorChannels,
            int sourceIndex,
            int sourceColorCount,
            double[] destColorChannels,
            int destIndex)
        {
            int end = sourceIndex + (sourceColorCount * 4);
            while (sourceIndex < end)
            {
                byte c = sourceColorChannels[sourceIndex];
                byte m = sourceColorChannels[sourceIndex + 1];
                byte y = sourceColorChannels[sourceIndex + 2];
                byte k = sourceColorChannels[sourceIndex + 3];

                Cmyk2RgbDoNotUse(c, m, y, k,
                    out destColorChannels[destIndex], out destColorChannels[destIndex + 1], out destColorChannels[destIndex + 2]);

                sourceIndex += 4;
                destIndex += 3;
            }
        }

        /// <summary>
        /// Double source with a byte destination calls Blend_Cmyk2 directly, so each result channel
        /// is rounded to a byte.
        /// </summary>
        public override void TransformTo8bitVector(
            double[] sourceColorChannels,
            int sourceIndex,
            int sourceColorCount,
            byte[] destColorChannels,
            int destIndex)
        {
            int end = sourceIndex + (sourceColorCount * 4);
            while (sourceIndex < end)
            {
                double c = sourceColorChannels[sourceIndex];
                double m = sourceColorChannels[sourceIndex + 1];
                double y = sourceColorChannels[sourceIndex + 2];
                double k = sourceColorChannels[sourceIndex + 3];

                Blend_Cmyk2(c, m, y, k,
                    out destColorChannels[destIndex], out destColorChannels[destIndex + 1], out destColorChannels[destIndex + 2]);

                sourceIndex += 4;
                destIndex += 3;
            }
        }

        /// <summary>
        /// Both sides are bytes; the byte-out overload divides by 255, computes in double and
        /// rounds once at the end.
        /// </summary>
        public override void Transform8bitVector(
            byte[] sourceColorChannels,
            int sourceIndex,
            int sourceColorCount,
            byte[] destColorChannels,
            int destIndex)
        {
            int end = sourceIndex + (sourceColorCount * 4);
            while (sourceIndex < end)
            {
                byte c = sourceColorChannels[sourceIndex];
                byte m = sourceColorChannels[sourceIndex + 1];
                byte y = sourceColorChannels[sourceIndex + 2];
                byte k = sourceColorChannels[sourceIndex + 3];

                Cmyk2RgbDoNotUse(c, m, y, k,
                    out destColorChannels[destIndex], out destColorChannels[destIndex + 1], out destColorChannels[destIndex + 2]);

                sourceIndex += 4;
                destIndex += 3;
            }
        }
    }
}
