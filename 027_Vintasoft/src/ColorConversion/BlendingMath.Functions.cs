using System;
using Vintasoft.Imaging.ImageColors;
using Vintasoft.Imaging.ImageProcessing;

namespace ColorConversion
{
    // The per-sample and per-pixel functions that BlendingMath.cs calls.
    internal static partial class BlendingMath
    {
        #region Separable modes, 0..255 channels

        /// <summary>Overlay / hard light: multiply below the middle of l2, screen above it.</summary>
        internal static int HardLightInt(int l1, int l2)
        {
            if (l2 < 128)
                return MultiplyInt(l1, 2 * l2);
            return ScreenInt(l1, 2 * l2 - 255);
        }

        /// <summary>Color dodge: l1 divided by the inverse of l2, capped at 255.</summary>
        internal static int DodgeInt(int l1, int l2)
        {
            if (l2 == 255)
                return 255;
            return Math.Min(255, l1 * 255 / (255 - l2));
        }

        /// <summary>Color burn: the integer form of ColorBurnFloat.</summary>
        internal static int ColorBurnInt(int l1, int l2)
        {
            if (l2 == 0)
                return 0;
            return 255 - Math.Min(255, (255 - l1) * 255 / l2);
        }

        /// <summary>Difference.</summary>
        internal static int DifferenceInt(int l1, int l2)
        {
            return Math.Abs(l1 - l2);
        }

        /// <summary>Exclusion.</summary>
        internal static int ExclusionInt(int l1, int l2)
        {
            return l1 + l2 - 2 * l1 * l2 / 255;
        }

        /// <summary>Contrast: l1 moved about the mid point by l2 (LinearLightFloat on 0..255 channels).</summary>
        internal static int ContrastInt(int l1, int l2)
        {
            return (int)(LinearLightFloat(l1 / 255f, l2 / 255f) * 255);
        }

        /// <summary>Brightness / sum, capped at 255.</summary>
        internal static int SumInt(int l1, int l2)
        {
            return Math.Min(255, l1 + l2);
        }

        /// <summary>Subtraction, floored at 0.</summary>
        internal static int SubInt(int l1, int l2)
        {
            return Math.Max(0, l1 - l2);
        }

        /// <summary>Gamma: l1 raised to the power 1 / (l2 / 255).</summary>
        internal static int GammaInt(int l1, int l2)
        {
            if (l2 == 0)
                return l1 == 255 ? 255 : 0;
            return (int)(Math.Pow(l1 / 255.0, 255.0 / l2) * 255);
        }

        /// <summary>
        /// Mixes a blended channel into the original one by the pixel alpha a2 scaled by the
        /// layer opacity.
        /// </summary>
        internal static byte MixWithOpacity(int l1, int l2, int a2, float alpha)
        {
            return (byte)MixInt(l1, l2, (int)Math.Round(a2 * alpha));
        }

        /// <summary>Mixes a blended channel l2 into the original l1 by alpha (0..255).</summary>
        internal static int MixInt(int l1, int l2, int alpha)
        {
            return (l1 * (255 - alpha) + l2 * alpha) / 255;
        }

        /// <summary>
        /// Blends rows of one byte per sample with a separable mode; the result goes back into input.
        /// </summary>
        internal static void BlendSamples(BlendingMode blendingMode, byte[] input, byte[] result, int length)
        {
            for (int i = 0; i < length; i++)
            {
                int l1 = input[i];
                int l2 = result[i];
                int l3;
                switch (blendingMode)
                {
                    case BlendingMode.Normal: l3 = l2; break;
                    case BlendingMode.Multiply: l3 = MultiplyInt(l1, l2); break;
                    case BlendingMode.Screen: l3 = ScreenInt(l1, l2); break;
                    case BlendingMode.Overlay: l3 = HardLightInt(l2, l1); break;
                    case BlendingMode.HardLight: l3 = HardLightInt(l1, l2); break;
                    case BlendingMode.Darken:
                    case BlendingMode.Min: l3 = MinInt(l1, l2); break;
                    case BlendingMode.Lighten:
                    case BlendingMode.Max: l3 = MaxInt(l1, l2); break;
                    case BlendingMode.ColorDodge: l3 = DodgeInt(l1, l2); break;
                    case BlendingMode.ColorBurn: l3 = ColorBurnInt(l1, l2); break;
                    case BlendingMode.SoftLight: l3 = SoftLightInt(l1, l2); break;
                    case BlendingMode.Difference: l3 = DifferenceInt(l1, l2); break;
                    case BlendingMode.Exclusion: l3 = ExclusionInt(l1, l2); break;
                    case BlendingMode.Brightness:
                    case BlendingMode.Sum: l3 = SumInt(l1, l2); break;
                    case BlendingMode.Contrast: l3 = ContrastInt(l1, l2); break;
                    case BlendingMode.Gamma: l3 = GammaInt(l1, l2); break;
                    case BlendingMode.Division: l3 = ColorDodgeInt(l1, l2); break;
                    case BlendingMode.Sub: l3 = SubInt(l1, l2); break;
                    default:
                        throw new ApplicationException();
                }
                input[i] = (byte)l3;
            }
        }

        /// <summary>
        /// 16-bit samples (two bytes, low byte first) to 8-bit samples; count is the number of samples.
        /// </summary>
        internal static void Convert16BitTo8Bit(byte[] input, byte[] output, int count)
        {
            for (int i = 0; i < count; i++)
                output[i] = ColorBase.LinearConvert16BitTo8Bit(input[2 * i] | (input[2 * i + 1] << 8));
        }

        #endregion

        #region Soft light parts, 0..1 channels

        /// <summary>The W3C soft light curve D(cb).</summary>
        internal static float SoftLightCurve(float cb)
        {
            if (cb <= 0.25f)
                return ((16f * cb - 12f) * cb + 4f) * cb;
            return (float)Math.Sqrt(cb);
        }

        /// <summary>Soft light for the lower half of the source, its 0..1 remap given as x.</summary>
        internal static float SoftLightLower(float l1, float x)
        {
            return l1 - (1f - x) * l1 * (1f - l1);
        }

        /// <summary>Soft light for the upper half of the source, its 0..1 remap given as x.</summary>
        internal static float SoftLightUpper(float l1, float x)
        {
            return l1 + x * (SoftLightCurve(l1) - l1);
        }

        #endregion

        #region Non-separable modes

        /// <summary>Luminosity of a 0..1 color.</summary>
        internal static float Luminosity(float r, float g, float b)
        {
            return 0.3f * r + 0.59f * g + 0.11f * b;
        }

        /// <summary>Saturation of a 0..1 color: its largest minus its smallest component.</summary>
        internal static float Saturation(float r, float g, float b)
        {
            return Math.Max(r, Math.Max(g, b)) - ChooseMinComponent(r, g, b);
        }

        /// <summary>Gives the color the luminosity l and clips it back into 0..1 keeping l.</summary>
        internal static void ApplyLuminosity(ref float r, ref float g, ref float b, float l)
        {
            float d = l - Luminosity(r, g, b);
            r += d;
            g += d;
            b += d;

            l = Luminosity(r, g, b);
            float n = ChooseMinComponent(r, g, b);
            float x = Math.Max(r, Math.Max(g, b));
            if (n < 0 && l != n)
            {
                r = l + (r - l) * l / (l - n);
                g = l + (g - l) * l / (l - n);
                b = l + (b - l) * l / (l - n);
            }
            if (x > 1 && x != l)
            {
                r = l + (r - l) * (1 - l) / (x - l);
                g = l + (g - l) * (1 - l) / (x - l);
                b = l + (b - l) * (1 - l) / (x - l);
            }
        }

        /// <summary>A color with alpha to its premultiplied color.</summary>
        internal static void Premultiply(float r, float g, float b, float alpha, out float r2, out float g2, out float b2)
        {
            r2 = r * alpha;
            g2 = g * alpha;
            b2 = b * alpha;
        }

        /// <summary>
        /// A premultiplied color back to a color and alpha: the alpha is the largest component,
        /// the smallest that keeps the color in 0..1.
        /// </summary>
        internal static void Unpremultiply(float r, float g, float b, out float r2, out float g2, out float b2, out float alpha)
        {
            alpha = Math.Max(r, Math.Max(g, b));
            if (alpha == 0)
            {
                r2 = g2 = b2 = 0;
                return;
            }
            r2 = r / alpha;
            g2 = g / alpha;
            b2 = b / alpha;
        }

        /// <summary>Hue blending of 0..255 colors (the second color given as floats).</summary>
        internal static void BlendHue(int r1, int g1, int b1, float r2, float g2, float b2, out int r3, out int g3, out int b3)
        {
            float fr, fg, fb;
            ApplySaturationFloat(r1 / 255f, g1 / 255f, b1 / 255f, r2 / 255f, g2 / 255f, b2 / 255f, out fr, out fg, out fb);
            r3 = (int)(fr * 255);
            g3 = (int)(fg * 255);
            b3 = (int)(fb * 255);
        }

        /// <summary>Color blending of 0..255 colors: the second color with the luminosity of the first.</summary>
        internal static void BlendColor(int r1, int g1, int b1, int r2, int g2, int b2, out int r3, out int g3, out int b3)
        {
            SetLuminosity(r2, g2, b2, Luminosity(r1 / 255f, g1 / 255f, b1 / 255f), out r3, out g3, out b3);
        }

        /// <summary>Luminosity blending of 0..255 colors: the first color with the luminosity of the second.</summary>
        internal static void BlendLuminosity(int r1, int g1, int b1, int r2, int g2, int b2, out int r3, out int g3, out int b3)
        {
            SetLuminosity(r1, g1, b1, Luminosity(r2 / 255f, g2 / 255f, b2 / 255f), out r3, out g3, out b3);
        }

        private static void SetLuminosity(int r, int g, int b, float l, out int r3, out int g3, out int b3)
        {
            float fr = r / 255f;
            float fg = g / 255f;
            float fb = b / 255f;
            ApplyLuminosity(ref fr, ref fg, ref fb, l);
            r3 = (int)(fr * 255);
            g3 = (int)(fg * 255);
            b3 = (int)(fb * 255);
        }

        #endregion
    }
}
