/*
 * Blending formulas and in-place row loops combine an input pixel buffer with a result buffer.
 * Scalar helpers take two channel values, either 0..255 integers or 0..1 floats, and return one
 * blended value. The row methods walk byte arrays, call a helper per channel or per color triple,
 * pass the result pixel's alpha byte to a mixing step, and overwrite the input buffer with the
 * outcome; the opacity variants add a float factor to that step. Modes that combine whole colors
 * (Hue, Saturation, Color, Luminosity) have their own methods, and their gray variants repeat one
 * byte into a triple and reduce the outcome with GetLuminance. Rows of 16-bit samples are narrowed
 * into temporary 8-bit buffers, blended there, and widened back into input, while the switch-based
 * methods throw ApplicationException for any mode without a case.
 */
using System;
using Vintasoft.Imaging.ImageColors;
using Vintasoft.Imaging.ImageProcessing;

namespace ColorConversion
{
    internal static partial class BlendingMath
    {
        #region Methods

        #region Division blending

        /// <summary>
        /// Divides l1 by l2, scales the quotient to 0..255 and caps it at 255. For example, l1 =
        /// 100 and l2 = 200 give 100 / 200 * 255 = 127.5, which the int cast truncates to 127,
        /// while l1 = 200 and l2 = 100 give 510, capped to 255. BlendPixelsWithOpacity uses this
        /// helper for the Division mode, not for ColorDodge.
        /// </summary>
        internal static int ColorDodgeInt(int l1, int l2)
        {
            // Without this guard, 0 / 0 in double arithmetic would give NaN, which Math.Min passes
            // through. A zero divisor returns full intensity instead, so l1 = 0 with l2 = 0 also
            // gives 255.
            if (l2 == 0)
                return 255;

            return (int)Math.Min(255.0, (double)l1 / l2 * 255.0);
        }

        #endregion

        #region Multiply blending

        /// <summary>
        /// Integer multiply on a 0..255 scale that multiplies first and then divides by 255 with
        /// truncation, so 200 and 100 give 20000 / 255 = 78. With byte-range inputs the product is
        /// at most 65025, well inside int.
        /// </summary>
        internal static int MultiplyInt(int l1, int l2)
        {
            return l1 * l2 / 255;
        }

        #endregion

        #region Screen blending

        /// <summary>
        /// Screen is computed as the sum minus the product term used by MultiplyInt, so 200 and 100
        /// give 300 - 78 = 222. An input of 255 with any x gives 255 + x - x = 255, and an input of
        /// 0 returns the other value unchanged.
        /// </summary>
        internal static int ScreenInt(int l1, int l2)
        {
            return l1 + l2 - l1 * l2 / 255;
        }

        #endregion

        #region Soft Light blending

        /// <summary>
        /// Splits the second value at one half and rescales each half to 0..1 before delegating. l2
        /// = 0.25 calls SoftLightLower(l1, 0.5), and l2 = 0.75 calls SoftLightUpper(l1, 0.5).
        /// Exactly 0.5 takes the lower branch with a factor of 1.
        /// </summary>
        internal static float SoftLightFloat(float l1, float l2)
        {
            if (l2 <= 0.5)
                return SoftLightLower(l1, 2f * l2);

            return SoftLightUpper(l1, 2f * l2 - 1f);
        }

        #endregion

        #region Darken blending

        /// <summary>
        /// When the values are equal the method returns l2, which is the same value. MaxInt follows
        /// the same tie rule.
        /// </summary>
        internal static int MinInt(int l1, int l2)
        {
            if (l1 < l2)
                return l1;

            return l2;
        }

        #endregion

        #region Darken blending

        /// <summary>
        /// Any float comparison involving NaN is false, so a NaN in either argument makes this
        /// method return l2.
        /// </summary>
        internal static float MinFloat(float l1, float l2)
        {
            if (l1 < l2)
                return l1;

            return l2;
        }

        #endregion


        #region Lighten blending

        /// <summary>
        /// BlendPixelsWithOpacity uses this helper for both Lighten and Max, keeping the larger
        /// channel value.
        /// </summary>
        internal static int MaxInt(int l1, int l2)
        {
            if (l1 > l2)
                return l1;

            return l2;
        }

        #endregion

        #region Lighten blending

        /// <summary>
        /// As with MinFloat, a NaN in either argument fails the comparison and l2 is returned.
        /// </summary>
        internal static float MaxFloat(float l1, float l2)
        {
            if (l1 > l2)
                return l1;

            return l2;
        }

        #endregion

        #region Color Burn blending

        /// <summary>
        /// Color burn on 0..1 floats caps (1 - l1) / l2 at 1 and subtracts it from 1. For example,
        /// l1 = 0.6 and l2 = 0.8 give 0.4 / 0.8 = 0.5, so the result is 0.5, while l1 = 0.2 and l2
        /// = 0.5 give 1.6, which is capped to 1 and yields 0.
        /// </summary>
        internal static float ColorBurnFloat(float l1, float l2)
        {
            // The guard uses an exact comparison, so only a zero l2 returns 0 here. A tiny
            // positive l2 still divides, and the cap at 1 keeps the result from going below 0 for
            // inputs within 0..1.
            if (l2 == 0)
                return 0;

            return 1 - Math.Min(1f, (1 - l1) / l2);
        }

        #endregion

        #region Soft Light blending

        /// <summary>
        /// Soft light on 8-bit channels scales both values to 0..1, blends them with the two-branch
        /// formula, and scales the outcome back. The lower branch darkens cb by an amount that
        /// shrinks as cs approaches 0.5. The upper branch moves cb toward SoftLightCurve(cb).
        /// </summary>
        internal static int SoftLightInt(int l1, int l2)
        {
            // Dividing by the float literal 255f avoids integer division, which would turn every
            // value below 255 into 0.
            float cb = l1 / 255f;
            float cs = l2 / 255f;

            float result;
            // Worked lower-branch case: l2 = 0 makes cs = 0, so the result is cb - cb * (1 - cb) =
            // cb squared. For example, l1 = 128 gives 0.502 squared, about 0.252, which becomes 64
            // after scaling.
            if (cs <= 0.5)
                result = cb - (1f - 2f * cs) * cb * (1f - cb);
            else
                result = cb + (2f * cs - 1f) * (SoftLightCurve(cb) - cb);

            // The cast truncates toward zero, so scaled results always round down; 0.9999 * 255 =
            // 254.97 becomes 254.
            return (int)(result * 255);
        }

        #endregion

        #region Soft Light blending

        /// <summary>
        /// Uses the same two-branch formula as SoftLightInt, applied directly to 0..1 floats with
        /// no scaling or truncation, so callers supply and receive values on the 0..1 scale.
        /// </summary>
        internal static float SoftLightW3cFloat(float l1, float l2)
        {
            float result;
            // At l2 = 0.5 both branches reduce to l1, because the factors 1 - 2 * l2 and 2 * l2 -
            // 1 are both zero. The two halves therefore meet without a jump.
            if (l2 <= 0.5)
                result = l1 - (1f - 2f * l2) * l1 * (1f - l1);
            else
                result = l1 + (2f * l2 - 1f) * (SoftLightCurve(l1) - l1);
            return result;
        }

        #endregion


        #region Linear light blending

        /// <summary>
        /// Scales the distance of l from one half by 2 * l2, re-centres the value on 0.5 and clamps
        /// it to 0..1. For example, l = 0.8 and l2 = 0.5 give 0.3 * 1 + 0.5 = 0.8, while l = 0.9
        /// and l2 = 1 give 0.4 * 2 + 0.5 = 1.3, clamped to 1. When l2 = 0, every l maps to 0.5.
        /// </summary>
        internal static float LinearLightFloat(float l, float l2)
        {
            float result = l - 0.5f;
            result *= l2 * 2;
            result += 0.5f;

            // The boundary tests include equality, so exact 0 and 1 return the constants. Values
            // strictly between them pass through unchanged.
            if (result >= 1f)
                return 1f;

            if (result <= 0f)
                return 0f;

            return result;
        }

        #endregion


        #region Hue blending

        /// <summary>
        /// Returns the smallest of three values. Because each test uses &lt;=, a tie favours a and
        /// then b.
        /// </summary>
        private static float ChooseMinComponent(float a, float b, float c)
        {
            if (a <= b && a <= c)
                return a;
            if (b <= a && b <= c)
                return b;
            return c;
        }

        /// <summary>
        /// Rebuilds a triple so that the slot holding the smallest value becomes 0, the slot
        /// holding the largest becomes saturation, and the middle slot keeps its relative position
        /// between them. The values are sorted only to learn which slot holds which rank. The
        /// arithmetic then runs on the values in their original slots, so min, mid and max name
        /// argument slots, not sorted ranks.
        /// </summary>
        private static void SortComponents(ref float min, ref float mid, ref float max, float saturation)
        {
            float[] array = new float[] { min, mid, max };
            int[] indicies = new int[3] { 0, 1, 2 };
            // Array.Sort with a keys array and an items array moves the identity indices along
            // with the values. Afterwards indicies[k] is the original slot of the k-th smallest
            // value; for example, (0.2, 0.8, 0.5) sorts to indicies {0, 2, 1}.
            Array.Sort(array, indicies);

            // The sorted order is overwritten with the inputs in their original slots. Indexing by
            // the saved slot numbers then reads and writes the caller's own positions.
            array[0] = min;
            array[1] = mid;
            array[2] = max;

            // min component index
            int indexOfMinComponent = indicies[0];
            // mid component index
            int indexOfMidComponent = indicies[1];
            // max component index
            int indexOfMaxComponent = indicies[2];

            // Continuing the example with saturation 0.4: slot 2 becomes (0.5 - 0.2) * 0.4 / (0.8
            // - 0.2) = 0.2, slot 1 becomes 0.4, and slot 0 becomes 0, giving (0, 0.4, 0.2). When
            // all three values are equal the range is zero, and this test skips the division.
            if (array[indexOfMaxComponent] > array[indexOfMinComponent])
            {
                array[indexOfMidComponent] = ((array[indexOfMidComponent] - array[indexOfMinComponent]) * saturation) / (array[indexOfMaxComponent] - array[indexOfMinComponent]);
                array[indexOfMaxComponent] = saturation;
            }
            else
                array[indexOfMidComponent] = array[indexOfMaxComponent] = 0;

            // The minimum slot is zeroed after either branch. In the all-equal case every
            // component therefore ends at 0, whatever the saturation.
            array[indexOfMinComponent] = 0;

            // Writing the values back by slot keeps the channel order of the caller's arguments.
            min = array[0];
            mid = array[1];
            max = array[2];
        }

        /// <summary>
        /// The components of the second color are rebuilt with the saturation taken from the first
        /// color, then passed to ApplyLuminosity together with a value computed from the first color.
        /// </summary>
        internal static void ApplySaturationFloat(float r1, float g1, float b1, float r2, float g2, float b2, out float r3, out float g3, out float b3)
        {
            // Luminosity and Saturation both read r1, g1 and b1, which SortComponents never
            // touches, so their position relative to it does not change their values. The second
            // color's components are reshaped in place through ref, then passed to ApplyLuminosity
            // with the first color's value.
            float chromaFactor = BlendingMath.Luminosity(r1, g1, b1);
            float sat = BlendingMath.Saturation(r1, g1, b1);
            BlendingMath.SortComponents(ref r2, ref g2, ref b2, sat);
            BlendingMath.ApplyLuminosity(ref r2, ref g2, ref b2, chromaFactor);

            // r2, g2 and b2 are this method's own parameter copies, so the ref calls change
            // nothing in the caller. The outcome reaches the caller only through these out
            // parameters.
            r3 = r2;
            g3 = g2;
            b3 = b2;
        }

        /// <summary>
        /// Each color and its alpha go through Premultiply first. The saturation step then runs on the
        /// results, and a final Unpremultiply produces the output color and alpha.
        /// </summary>
        internal static void MixColorsFloat(float r1, float g1, float b1, float alpha1, float r2, float g2, float b2, float alpha2, out float r3, out float g3, out float b3, out float alpha3)
        {
            // The first color's premultiplied components are the source of the luminosity and
            // saturation values in ApplySaturationFloat, and the second color's premultiplied
            // components are the ones reshaped. alpha1 and alpha2 affect the outcome only through
            // Premultiply, since ApplySaturationFloat receives three components per color.
            float rB, gB, bB;
            BlendingMath.Premultiply(r1, g1, b1, alpha1, out rB, out gB, out bB);

            float rF, gF, bF;
            BlendingMath.Premultiply(r2, g2, b2, alpha2, out rF, out gF, out bF);

            float rBF, gBF, bBF;
            BlendingMath.ApplySaturationFloat(rB, gB, bB, rF, gF, bF, out rBF, out gBF, out bBF);

            // Unpremultiply receives only the three blended components and produces all four
            // outputs, including alpha3.
            BlendingMath.Unpremultiply(rBF, gBF, bBF, out r3, out g3, out b3, out alpha3);
        }

        #endregion

        #region Saturation blending

        /// <summary>
        /// Saturation blend on 8-bit components. Both colors are scaled to 0..1, the first color's
        /// triple is reshaped by SortComponents using the second color's Saturation value, and
        /// ApplyLuminosity then applies the Luminosity value of the original first color.
        /// </summary>
        internal static void MixColorsInt(int r1, int g1, int b1, int r2, int g2, int b2, out int r3, out int g3, out int b3)
        {
            // Float division by 255f maps 0..255 onto 0..1. Integer division would map every value
            // below 255 to 0.
            float fr1 = r1 / 255f;
            float fg1 = g1 / 255f;
            float fb1 = b1 / 255f;

            float fr2 = r2 / 255f;
            float fg2 = g2 / 255f;
            float fb2 = b2 / 255f;

            // Luminosity is computed before SortComponents overwrites fr1, fg1 and fb1, so it
            // reflects the original first color. Moving it after that call would measure the
            // reshaped triple instead.
            float chromaFactor = BlendingMath.Luminosity(fr1, fg1, fb1);
            float sat = BlendingMath.Saturation(fr2, fg2, fb2);
            BlendingMath.SortComponents(ref fr1, ref fg1, ref fb1, sat);
            BlendingMath.ApplyLuminosity(ref fr1, ref fg1, ref fb1, chromaFactor);

            // Scaling back truncates, so 0.5 becomes 127 rather than 128. When all three
            // components of the first color are equal, SortComponents zeros them, so the output
            // then depends only on ApplyLuminosity and the first color's Luminosity value.
            r3 = (int)(fr1 * 255);
            g3 = (int)(fg1 * 255);
            b3 = (int)(fb1 * 255);
        }

        #endregion

        /// <summary>
        /// Returns true for exactly four modes: Hue, Saturation, Color and Luminosity. These are
        /// the modes the BlendNonSeparable methods handle with whole-triple routines, and
        /// BlendPixelsWithOpacity has no case for them and sends them to its throwing default.
        /// </summary>
        internal static bool IsNonSeparableMode(BlendingMode blendingMode)
        {
            return blendingMode == BlendingMode.Hue ||
                blendingMode == BlendingMode.Saturation ||
                blendingMode == BlendingMode.Color ||
                blendingMode == BlendingMode.Luminosity;
        }

        #region 8-bit to 16-bit conversion

        /// <summary>
        /// Expands length 8-bit samples into length 16-bit samples of two bytes each, so output
        /// must hold at least 2 * length bytes. Each value from ColorBase.LinearConvert8BitTo16Bit
        /// is stored low byte first, then high byte.
        /// </summary>
        private static void Convert8BitTo16Bit(byte[] input, byte[] output, int length)
        {
            // length is doubled so the loop counts output bytes, and i / 2 recovers the source
            // sample. For example, i = 6 reads input[3] and writes output[6] and output[7].
            length *= 2;
            for (int i = 0; i < length; i += 2)
            {
                int color = ColorBase.LinearConvert8BitTo16Bit(input[i / 2]);

                // Masking with 0xFF and shifting by 8 split the value into two little-endian
                // bytes. Any bits above the sixteenth are dropped.
                output[i + 0] = (byte)(color & 0xFF);
                output[i + 1] = (byte)((color >> 8) & 0xFF);
            }
        }

        #endregion

        /// <summary>
        /// Blends a row of 16-bit samples by narrowing both buffers to 8 bits, blending there with
        /// BlendSamples, and widening input8bit back into input. length counts bytes, so length / 2
        /// is the sample count, and an odd trailing byte of input is not written. Each widened
        /// sample comes from a single byte, so the rewritten row holds at most 256 distinct levels
        /// per sample.
        /// </summary>
        internal static void BlendRows(BlendingMode blendingMode, byte[] input, byte[] result, int length)
        {
            // create 8-bit input arrays from 16-bit input array
            byte[] input8bit = new byte[length / 2];
            // Both rows are narrowed before blending because the blend works on the two 8-bit
            // arrays, not on the 16-bit originals.
            Convert16BitTo8Bit(input, input8bit, length / 2);
            byte[] result8bit = new byte[length / 2];
            Convert16BitTo8Bit(result, result8bit, length / 2);

            // make 8-bit blending
            BlendSamples(blendingMode, input8bit, result8bit, length / 2);

            // copy 8-bit result to the array with 16-bit result
            Convert8BitTo16Bit(input8bit, input, length / 2);
        }

        /// <summary>
        /// Blends 3-byte input pixels with 4-byte result pixels in place. For each channel, the
        /// mode's helper combines the input and result values, then MixWithOpacity receives the
        /// original input byte, the blended value, the result pixel's fourth byte and the alpha
        /// factor. length is input's byte count, and result needs 4 bytes for every 3 input bytes.
        /// </summary>
        internal static void BlendPixelsWithOpacity(BlendingMode blendingMode, float alpha, byte[] input, byte[] result, int length)
        {
            // Each case walks two cursors: it1 steps by 3 through input and it2 steps by 4 through
            // result. The second pixel therefore sits at input[3..5] and result[4..7], and the
            // result's extra byte is read as a2, while input has no alpha slot.
            switch (blendingMode)
            {
                #region Color blending modes

                #region gamma

                // Gamma passes the input channel first and the result channel second to GammaInt.
                case BlendingMode.Gamma:
                {
                    int it1 = 0;
                    int it2 = 0;
                    int b2 = 0;
                    int g2 = 0;
                    int r2 = 0;
                    int a2 = 0;
                    // All three blended values are computed before any input byte is overwritten.
                    // Each MixWithOpacity call below therefore still receives the original input
                    // value as its first argument.
                    while (it1 < length)
                    {
                        r2 = BlendingMath.GammaInt(input[it1], result[it2]);
                        g2 = BlendingMath.GammaInt(input[it1 + 1], result[it2 + 1]);
                        b2 = BlendingMath.GammaInt(input[it1 + 2], result[it2 + 2]);

                        // a2 is the result pixel's own alpha byte. It goes to MixWithOpacity
                        // alongside the method-wide alpha without being combined with it here.
                        a2 = result[it2 + 3];

                        input[it1 + 0] = BlendingMath.MixWithOpacity(input[it1 + 0], r2, a2, alpha);
                        input[it1 + 1] = BlendingMath.MixWithOpacity(input[it1 + 1], g2, a2, alpha);
                        input[it1 + 2] = BlendingMath.MixWithOpacity(input[it1 + 2], b2, a2, alpha);

                        it1 += 3;
                        it2 += 4;
                    }
                    break;
                }

                #endregion

                #region contrast

                // Contrast walks the pixels the same way as Gamma, using ContrastInt with the
                // input channel first.
                case BlendingMode.Contrast:
                {
                    int it1 = 0;
                    int it2 = 0;
                    int b2 = 0;
                    int g2 = 0;
                    int r2 = 0;
                    int a2 = 0;
                    while (it1 < length)
                    {
                        r2 = BlendingMath.ContrastInt(input[it1], result[it2]);
                        g2 = BlendingMath.ContrastInt(input[it1 + 1], result[it2 + 1]);
                        b2 = BlendingMath.ContrastInt(input[it1 + 2], result[it2 + 2]);

                        a2 = result[it2 + 3];

                        input[it1 + 0] = BlendingMath.MixWithOpacity(input[it1 + 0], r2, a2, alpha);
                        input[it1 + 1] = BlendingMath.MixWithOpacity(input[it1 + 1], g2, a2, alpha);
                        input[it1 + 2] = BlendingMath.MixWithOpacity(input[it1 + 2], b2, a2, alpha);

                        it1 += 3;
                        it2 += 4;
                    }
                    break;
                }

                #endregion

                #region Brightness, Sum

                // Brightness and Sum share one case and both call SumInt, so they give identical
                // output.
                case BlendingMode.Brightness:
                case BlendingMode.Sum:
                {
                        int it1 = 0;
                        int it2 = 0;

                        while (it1 < length)
                        {
                            int r2 = BlendingMath.SumInt(input[it1], result[it2]);
                            int g2 = BlendingMath.SumInt(input[it1 + 1], result[it2 + 1]);
                            int b2 = BlendingMath.SumInt(input[it1 + 2], result[it2 + 2]);

                            int a2 = result[it2 + 3];

                            input[it1 + 0] = BlendingMath.MixWithOpacity(input[it1 + 0], r2, a2, alpha);
                            input[it1 + 1] = BlendingMath.MixWithOpacity(input[it1 + 1], g2, a2, alpha);
                            input[it1 + 2] = BlendingMath.MixWithOpacity(input[it1 + 2], b2, a2, alpha);

                            it1 += 3;
                            it2 += 4;
                        }
                        break;
                    }

                #endregion

                #region sub

                // Sub passes the input channel first and the result channel second to SubInt.
                case BlendingMode.Sub:
                {
                    int it1 = 0;
                    int it2 = 0;
                    int b2 = 0;
                    int g2 = 0;
                    int r2 = 0;
                    int a2 = 0;
                    while (it1 < length)
                    {
                        r2 = BlendingMath.SubInt(input[it1], result[it2]);
                        g2 = BlendingMath.SubInt(input[it1 + 1], result[it2 + 1]);
                        b2 = BlendingMath.SubInt(input[it1 + 2], result[it2 + 2]);

                        a2 = result[it2 + 3];

                        input[it1 + 0] = BlendingMath.MixWithOpacity(input[it1 + 0], r2, a2, alpha);
                        input[it1 + 1] = BlendingMath.MixWithOpacity(input[it1 + 1], g2, a2, alpha);
                        input[it1 + 2] = BlendingMath.MixWithOpacity(input[it1 + 2], b2, a2, alpha);

                        it1 += 3;
                        it2 += 4;
                    }
                    break;
                }

                #endregion

                #region normal

                // Normal applies no per-channel helper: the result pixel's color goes straight to
                // MixWithOpacity, so only a2 and alpha decide how much of it replaces the input.
                case BlendingMode.Normal:
                {
                        int it1 = 0;
                        int it2 = 0;

                        while (it1 < length)
                        {
                            int r2 = result[it2];
                            int g2 = result[it2 + 1];
                            int b2 = result[it2 + 2];

                            int a2 = result[it2 + 3];

                            input[it1 + 0] = BlendingMath.MixWithOpacity(input[it1 + 0], r2, a2, alpha);
                            input[it1 + 1] = BlendingMath.MixWithOpacity(input[it1 + 1], g2, a2, alpha);
                            input[it1 + 2] = BlendingMath.MixWithOpacity(input[it1 + 2], b2, a2, alpha);

                            it1 += 3;
                            it2 += 4;
                        }
                        break;
                    }

                #endregion

                #region multiply

                // Multiply uses MultiplyInt; for example, input 200 over result 100 blends to 78
                // before opacity mixing.
                case BlendingMode.Multiply:
                {
                    int it1 = 0;
                    int it2 = 0;
                    int b2 = 0;
                    int g2 = 0;
                    int r2 = 0;
                    int a2 = 0;
                    while (it1 < length)
                    {
                        r2 = BlendingMath.MultiplyInt(input[it1], result[it2]);
                        g2 = BlendingMath.MultiplyInt(input[it1 + 1], result[it2 + 1]);
                        b2 = BlendingMath.MultiplyInt(input[it1 + 2], result[it2 + 2]);

                        a2 = result[it2 + 3];

                        input[it1 + 0] = BlendingMath.MixWithOpacity(input[it1 + 0], r2, a2, alpha);
                        input[it1 + 1] = BlendingMath.MixWithOpacity(input[it1 + 1], g2, a2, alpha);
                        input[it1 + 2] = BlendingMath.MixWithOpacity(input[it1 + 2], b2, a2, alpha);

                        it1 += 3;
                        it2 += 4;
                    }
                    break;
                }

                #endregion

                #region division

                // Division uses ColorDodgeInt, so a result channel of 0 yields 255, and input 100
                // over result 200 yields 127 before mixing.
                case BlendingMode.Division:
                {
                    int it1 = 0;
                    int it2 = 0;
                    int b2 = 0;
                    int g2 = 0;
                    int r2 = 0;
                    int a2 = 0;
                    while (it1 < length)
                    {
                        r2 = BlendingMath.ColorDodgeInt(input[it1], result[it2]);
                        g2 = BlendingMath.ColorDodgeInt(input[it1 + 1], result[it2 + 1]);
                        b2 = BlendingMath.ColorDodgeInt(input[it1 + 2], result[it2 + 2]);

                        a2 = result[it2 + 3];

                        input[it1 + 0] = BlendingMath.MixWithOpacity(input[it1 + 0], r2, a2, alpha);
                        input[it1 + 1] = BlendingMath.MixWithOpacity(input[it1 + 1], g2, a2, alpha);
                        input[it1 + 2] = BlendingMath.MixWithOpacity(input[it1 + 2], b2, a2, alpha);

                        it1 += 3;
                        it2 += 4;
                    }
                    break;
                }

                #endregion

                #region screen

                // Screen uses ScreenInt, so a result channel of 255 yields 255 whatever the input
                // channel is.
                case BlendingMode.Screen:
                {
                    int it1 = 0;
                    int it2 = 0;
                    int b2 = 0;
                    int g2 = 0;
                    int r2 = 0;
                    int a2 = 0;
                    while (it1 < length)
                    {
                        r2 = BlendingMath.ScreenInt(input[it1], result[it2]);
                        g2 = BlendingMath.ScreenInt(input[it1 + 1], result[it2 + 1]);
                        b2 = BlendingMath.ScreenInt(input[it1 + 2], result[it2 + 2]);

                        a2 = result[it2 + 3];

                        input[it1 + 0] = BlendingMath.MixWithOpacity(input[it1 + 0], r2, a2, alpha);
                        input[it1 + 1] = BlendingMath.MixWithOpacity(input[it1 + 1], g2, a2, alpha);
                        input[it1 + 2] = BlendingMath.MixWithOpacity(input[it1 + 2], b2, a2, alpha);

                        it1 += 3;
                        it2 += 4;
                    }
                    break;
                }

                #endregion

                #region overlay, hardlight

                // Overlay and HardLight share HardLightInt with opposite argument order: Overlay
                // passes the result channel first, and HardLight passes the input channel first.
                case BlendingMode.Overlay:
                case BlendingMode.HardLight:
                {
                    int it1 = 0;
                    int it2 = 0;
                    int b2 = 0;
                    int g2 = 0;
                    int r2 = 0;
                    int a2 = 0;
                    while (it1 < length)
                    {
                        // The mode test runs once per pixel inside the loop. It only chooses the
                        // argument order and leaves the pixel walk unchanged.
                        if (blendingMode == BlendingMode.Overlay)
                        {
                            r2 = BlendingMath.HardLightInt(result[it2], input[it1]);
                            g2 = BlendingMath.HardLightInt(result[it2 + 1], input[it1 + 1]);
                            b2 = BlendingMath.HardLightInt(result[it2 + 2], input[it1 + 2]);
                        }
                        else
                        {
                            r2 = BlendingMath.HardLightInt(input[it1], result[it2]);
                            g2 = BlendingMath.HardLightInt(input[it1 + 1], result[it2 + 1]);
                            b2 = BlendingMath.HardLightInt(input[it1 + 2], result[it2 + 2]);
                        }

                        a2 = result[it2 + 3];

                        input[it1 + 0] = BlendingMath.MixWithOpacity(input[it1 + 0], r2, a2, alpha);
                        input[it1 + 1] = BlendingMath.MixWithOpacity(input[it1 + 1], g2, a2, alpha);
                        input[it1 + 2] = BlendingMath.MixWithOpacity(input[it1 + 2], b2, a2, alpha);

                        it1 += 3;
                        it2 += 4;
                    }
                    break;
                }

                #endregion

                #region darken, min

                // Darken and Min share MinInt, so a result channel brighter than the input leaves
                // the blended value equal to the input.
                case BlendingMode.Darken:
                case BlendingMode.Min:
                {
                    int it1 = 0;
                    int it2 = 0;
                    int b2 = 0;
                    int g2 = 0;
                    int r2 = 0;
                    int a2 = 0;
                    while (it1 < length)
                    {
                        r2 = BlendingMath.MinInt(input[it1], result[it2]);
                        g2 = BlendingMath.MinInt(input[it1 + 1], result[it2 + 1]);
                        b2 = BlendingMath.MinInt(input[it1 + 2], result[it2 + 2]);

                        a2 = result[it2 + 3];

                        input[it1 + 0] = BlendingMath.MixWithOpacity(input[it1 + 0], r2, a2, alpha);
                        input[it1 + 1] = BlendingMath.MixWithOpacity(input[it1 + 1], g2, a2, alpha);
                        input[it1 + 2] = BlendingMath.MixWithOpacity(input[it1 + 2], b2, a2, alpha);

                        it1 += 3;
                        it2 += 4;
                    }
                    break;
                }

                #endregion

                #region lighten, max

                // Lighten and Max share MaxInt, keeping the brighter of the two channel values.
                case BlendingMode.Lighten:
                case BlendingMode.Max:
                {
                    int it1 = 0;
                    int it2 = 0;
                    int b2 = 0;
                    int g2 = 0;
                    int r2 = 0;
                    int a2 = 0;
                    while (it1 < length)
                    {
                        r2 = BlendingMath.MaxInt(input[it1], result[it2]);
                        g2 = BlendingMath.MaxInt(input[it1 + 1], result[it2 + 1]);
                        b2 = BlendingMath.MaxInt(input[it1 + 2], result[it2 + 2]);

                        a2 = result[it2 + 3];

                        input[it1 + 0] = BlendingMath.MixWithOpacity(input[it1 + 0], r2, a2, alpha);
                        input[it1 + 1] = BlendingMath.MixWithOpacity(input[it1 + 1], g2, a2, alpha);
                        input[it1 + 2] = BlendingMath.MixWithOpacity(input[it1 + 2], b2, a2, alpha);

                        it1 += 3;
                        it2 += 4;
                    }
                    break;
                }

                #endregion

                #region color dodge

                // ColorDodge calls DodgeInt, which is a different function from the ColorDodgeInt
                // that Division uses.
                case BlendingMode.ColorDodge:
                {
                    int it1 = 0;
                    int it2 = 0;
                    int b2 = 0;
                    int g2 = 0;
                    int r2 = 0;
                    int a2 = 0;
                    while (it1 < length)
                    {
                        r2 = BlendingMath.DodgeInt(input[it1], result[it2]);
                        g2 = BlendingMath.DodgeInt(input[it1 + 1], result[it2 + 1]);
                        b2 = BlendingMath.DodgeInt(input[it1 + 2], result[it2 + 2]);

                        a2 = result[it2 + 3];

                        input[it1 + 0] = BlendingMath.MixWithOpacity(input[it1 + 0], r2, a2, alpha);
                        input[it1 + 1] = BlendingMath.MixWithOpacity(input[it1 + 1], g2, a2, alpha);
                        input[it1 + 2] = BlendingMath.MixWithOpacity(input[it1 + 2], b2, a2, alpha);

                        it1 += 3;
                        it2 += 4;
                    }
                    break;
                }

                #endregion

                #region color burn

                // ColorBurn calls the integer ColorBurnInt, not the float ColorBurnFloat defined
                // above.
                case BlendingMode.ColorBurn:
                {
                    int it1 = 0;
                    int it2 = 0;
                    int b2 = 0;
                    int g2 = 0;
                    int r2 = 0;
                    int a2 = 0;
                    while (it1 < length)
                    {
                        r2 = BlendingMath.ColorBurnInt(input[it1], result[it2]);
                        g2 = BlendingMath.ColorBurnInt(input[it1 + 1], result[it2 + 1]);
                        b2 = BlendingMath.ColorBurnInt(input[it1 + 2], result[it2 + 2]);

                        a2 = result[it2 + 3];

                        input[it1 + 0] = BlendingMath.MixWithOpacity(input[it1 + 0], r2, a2, alpha);
                        input[it1 + 1] = BlendingMath.MixWithOpacity(input[it1 + 1], g2, a2, alpha);
                        input[it1 + 2] = BlendingMath.MixWithOpacity(input[it1 + 2], b2, a2, alpha);

                        it1 += 3;
                        it2 += 4;
                    }
                    break;
                }

                #endregion

                #region soft light

                // SoftLight uses SoftLightInt with input as the base. For example, a result
                // channel of 0 squares the normalised input, so 128 blends to 64 before mixing.
                case BlendingMode.SoftLight:
                {
                    int it1 = 0;
                    int it2 = 0;
                    int b2 = 0;
                    int g2 = 0;
                    int r2 = 0;
                    int a2 = 0;
                    while (it1 < length)
                    {
                        r2 = BlendingMath.SoftLightInt(input[it1], result[it2]);
                        g2 = BlendingMath.SoftLightInt(input[it1 + 1], result[it2 + 1]);
                        b2 = BlendingMath.SoftLightInt(input[it1 + 2], result[it2 + 2]);

                        a2 = result[it2 + 3];

                        input[it1 + 0] = BlendingMath.MixWithOpacity(input[it1 + 0], r2, a2, alpha);
                        input[it1 + 1] = BlendingMath.MixWithOpacity(input[it1 + 1], g2, a2, alpha);
                        input[it1 + 2] = BlendingMath.MixWithOpacity(input[it1 + 2], b2, a2, alpha);

                        it1 += 3;
                        it2 += 4;
                    }
                    break;
                }

                #endregion

                #region difference

                // Difference passes the input channel first and the result channel second to
                // DifferenceInt.
                case BlendingMode.Difference:
                {
                    int it1 = 0;
                    int it2 = 0;
                    int b2 = 0;
                    int g2 = 0;
                    int r2 = 0;
                    int a2 = 0;
                    while (it1 < length)
                    {
                        r2 = BlendingMath.DifferenceInt(input[it1], result[it2]);
                        g2 = BlendingMath.DifferenceInt(input[it1 + 1], result[it2 + 1]);
                        b2 = BlendingMath.DifferenceInt(input[it1 + 2], result[it2 + 2]);

                        a2 = result[it2 + 3];

                        input[it1 + 0] = BlendingMath.MixWithOpacity(input[it1 + 0], r2, a2, alpha);
                        input[it1 + 1] = BlendingMath.MixWithOpacity(input[it1 + 1], g2, a2, alpha);
                        input[it1 + 2] = BlendingMath.MixWithOpacity(input[it1 + 2], b2, a2, alpha);

                        it1 += 3;
                        it2 += 4;
                    }
                    break;
                }

                #endregion

                #region exclusion

                // Exclusion passes the input channel first and the result channel second to
                // ExclusionInt.
                case BlendingMode.Exclusion:
                {
                    int it1 = 0;
                    int it2 = 0;
                    int b2 = 0;
                    int g2 = 0;
                    int r2 = 0;
                    int a2 = 0;
                    while (it1 < length)
                    {
                        r2 = BlendingMath.ExclusionInt(input[it1], result[it2]);
                        g2 = BlendingMath.ExclusionInt(input[it1 + 1], result[it2 + 1]);
                        b2 = BlendingMath.ExclusionInt(input[it1 + 2], result[it2 + 2]);

                        a2 = result[it2 + 3];

                        input[it1 + 0] = BlendingMath.MixWithOpacity(input[it1 + 0], r2, a2, alpha);
                        input[it1 + 1] = BlendingMath.MixWithOpacity(input[it1 + 1], g2, a2, alpha);
                        input[it1 + 2] = BlendingMath.MixWithOpacity(input[it1 + 2], b2, a2, alpha);

                        it1 += 3;
                        it2 += 4;
                    }
                    break;
                }

                #endregion

                // Every mode without a case here throws. That includes the four modes
                // IsNonSeparableMode reports, which the BlendNonSeparable methods handle instead.
                default:
                    throw new ApplicationException();

                #endregion
            }
        }

        /// <summary>
        /// Applies a non-separable mode to one-byte gray samples. Each gray value is repeated into
        /// all three components, the color routine blends the two gray triples, and GetLuminance
        /// reduces the blended triple to one byte stored in input. length is the sample count, and
        /// both arrays are indexed one byte per sample.
        /// </summary>
        internal static void BlendNonSeparableGray(BlendingMode blendingMode, byte[] input, byte[] result, int length)
        {
            switch (blendingMode)
            {
                #region non-color blending

                case BlendingMode.Hue:
                    {
                        for (int i = 0; i < length; i++)
                        {
                            int r1 = input[i];
                            int r2 = result[i];

                            int r3, g3, b3;
                            // BlendHue takes the second triple as floats, hence the casts.
                            BlendingMath.BlendHue(r1, r1, r1, r2, r2, r2, out r3, out g3, out b3);

                            // Each index is read and written only at its own step, so writing into
                            // input does not affect later samples.
                            input[i] = ColorBase.GetLuminance(r3, g3, b3);
                        }
                    }
                    break;

                case BlendingMode.Saturation:
                    {
                        for (int i = 0; i < length; i++)
                        {
                            int r1 = input[i];
                            int r2 = result[i];

                            int r3, g3, b3;
                            // Because the first triple has three equal components, MixColorsInt's
                            // SortComponents call zeros it. The output then follows from
                            // ApplyLuminosity with the input gray's Luminosity value, and the
                            // result sample's saturation has no effect on it.
                            BlendingMath.MixColorsInt(r1, r1, r1, r2, r2, r2, out r3, out g3, out b3);

                            input[i] = ColorBase.GetLuminance(r3, g3, b3);
                        }
                    }
                    break;

                case BlendingMode.Color:
                    {
                        for (int i = 0; i < length; i++)
                        {
                            int r1 = input[i];
                            int r2 = result[i];

                            int r3, g3, b3;
                            BlendingMath.BlendColor(r1, r1, r1, r2, r2, r2, out r3, out g3, out b3);

                            input[i] = ColorBase.GetLuminance(r3, g3, b3);
                        }
                    }
                    break;

                case BlendingMode.Luminosity:
                    {
                        for (int i = 0; i < length; i++)
                        {
                            int r1 = input[i];
                            int r2 = result[i];

                            int r3, g3, b3;
                            BlendingMath.BlendLuminosity(r1, r1, r1, r2, r2, r2, out r3, out g3, out b3);

                            input[i] = ColorBase.GetLuminance(r3, g3, b3);
                        }    
                    }
                    break;

                #endregion

                // A mode outside these four cases throws ApplicationException without a message.
                default:
                    throw new ApplicationException();
            }
        }

        /// <summary>
        /// Performs the same 16-bit to 8-bit round trip as BlendRows, but with
        /// BlendNonSeparableGray. That method writes its blended bytes into its first array, which
        /// is why input8bit is the buffer widened back into input. length counts bytes, so length /
        /// 2 samples are processed.
        /// </summary>
        internal static void BlendRowsNonSeparable(BlendingMode blendingMode, byte[] input, byte[] result, int length)
        {
            // create 8-bit input arrays from 16-bit input array
            byte[] input8bit = new byte[length / 2];
            // Both rows are narrowed first so that BlendNonSeparableGray pairs 8-bit samples at
            // the same index.
            Convert16BitTo8Bit(input, input8bit, length / 2);
            byte[] result8bit = new byte[length / 2];
            Convert16BitTo8Bit(result, result8bit, length / 2);

            // make 8-bit blending
            BlendNonSeparableGray(blendingMode, input8bit, result8bit, length / 2);

            // copy 8-bit result to the array with 16-bit result
            Convert8BitTo16Bit(input8bit, input, length / 2);
        }

        /// <summary>
        /// Blends 4-byte pixels laid out as blue, green, red and a fourth byte. The color is read
        /// from both buffers, and the blended color is written into input's first three bytes,
        /// while input's fourth byte is never written. The result pixel's fourth byte serves as the
        /// mix weight, and length is the byte count stepped by 4.
        /// </summary>
        internal static void BlendNonSeparableRgba(BlendingMode blendingMode, byte[] input, byte[] result, int length)
        {
            switch (blendingMode)
            {
                #region Color blending modes
                #region hue

                case BlendingMode.Hue:
                {
                    for (int it = 0; it < length; it += 4)
                    {
                        // Byte 2 is read as red and byte 0 as blue, so the triples reach BlendHue
                        // in R, G, B order and are written back in the same B, G, R layout.
                        int r1 = input[it + 2];
                        int g1 = input[it + 1];
                        int b1 = input[it + 0];

                        int r2 = result[it + 2];
                        int g2 = result[it + 1];
                        int b2 = result[it + 0];

                        int r3, g3, b3;
                        BlendingMath.BlendHue(r1, g1, b1, r2, g2, b2, out r3, out g3, out b3);


                        // Only the result pixel's fourth byte is consulted as alpha; the input
                        // pixel's fourth byte does not affect the blend.
                        int alpha = result[it + 3];

                        // A fully opaque result pixel takes the blended color as is. Any other
                        // alpha mixes it with the original input bytes through MixInt.
                        if (alpha != 255)
                        {
                            // input has not yet been overwritten for this pixel, so MixInt
                            // receives the original bytes. Blue, green and red all use the same
                            // alpha.
                            b3 = BlendingMath.MixInt(input[it + 0], b3, alpha);
                            g3 = BlendingMath.MixInt(input[it + 1], g3, alpha);
                            r3 = BlendingMath.MixInt(input[it + 2], r3, alpha);
                        }

                        input[it + 0] = (byte)b3;
                        input[it + 1] = (byte)g3;
                        input[it + 2] = (byte)r3;
                    }
                    break;
                }

                #endregion

                #region saturation

                // Saturation uses MixColorsInt with input as the first color. Input's triple is
                // reshaped using the result pixel's saturation and then given the input color's
                // own luminosity value.
                case BlendingMode.Saturation:
                {
                    for (int it = 0; it < length; it += 4)
                    {
                        int r1 = input[it + 2];
                        int g1 = input[it + 1];
                        int b1 = input[it + 0];

                        int r2 = result[it + 2];
                        int g2 = result[it + 1];
                        int b2 = result[it + 0];

                        int r3, g3, b3;
                        BlendingMath.MixColorsInt(r1, g1, b1, r2, g2, b2, out r3, out g3, out b3);


                        int alpha = result[it + 3];

                        // As in the Hue case, a fourth byte of 255 skips MixInt, so a fully opaque
                        // result pixel replaces input's color exactly.
                        if (alpha != 255)
                        {
                            b3 = BlendingMath.MixInt(input[it + 0], b3, alpha);
                            g3 = BlendingMath.MixInt(input[it + 1], g3, alpha);
                            r3 = BlendingMath.MixInt(input[it + 2], r3, alpha);
                        }

                        input[it + 0] = (byte)b3;
                        input[it + 1] = (byte)g3;
                        input[it + 2] = (byte)r3;
                    }
                    break;
                }

                #endregion


                #region color

                // Color delegates to BlendColor with input first and result second; mixing and
                // write-back follow the Hue case.
                case BlendingMode.Color:
                {
                    for (int it = 0; it < length; it += 4)
                    {
                        int r1 = input[it + 2];
                        int g1 = input[it + 1];
                        int b1 = input[it + 0];

                        int r2 = result[it + 2];
                        int g2 = result[it + 1];
                        int b2 = result[it + 0];

                        int r3, g3, b3;
                        BlendingMath.BlendColor(r1, g1, b1, r2, g2, b2, out r3, out g3, out b3);


                        int alpha = result[it + 3];

                        if (alpha != 255)
                        {
                            b3 = BlendingMath.MixInt(input[it + 0], b3, alpha);
                            g3 = BlendingMath.MixInt(input[it + 1], g3, alpha);
                            r3 = BlendingMath.MixInt(input[it + 2], r3, alpha);
                        }

                        input[it + 0] = (byte)b3;
                        input[it + 1] = (byte)g3;
                        input[it + 2] = (byte)r3;
                    }
                    break;
                }

                #endregion

                #region luminosity

                // Luminosity delegates to BlendLuminosity with the same argument order and alpha
                // handling as the other three cases.
                case BlendingMode.Luminosity:
                {
                    for (int it = 0; it < length; it += 4)
                    {
                        int r1 = input[it + 2];
                        int g1 = input[it + 1];
                        int b1 = input[it + 0];

                        int r2 = result[it + 2];
                        int g2 = result[it + 1];
                        int b2 = result[it + 0];

                        int r3, g3, b3;
                        BlendingMath.BlendLuminosity(r1, g1, b1, r2, g2, b2, out r3, out g3, out b3);


                        int alpha = result[it + 3];

                        if (alpha != 255)
                        {
                            b3 = BlendingMath.MixInt(input[it + 0], b3, alpha);
                            g3 = BlendingMath.MixInt(input[it + 1], g3, alpha);
                            r3 = BlendingMath.MixInt(input[it + 2], r3, alpha);
                        }

                        input[it + 0] = (byte)b3;
                        input[it + 1] = (byte)g3;
                        input[it + 2] = (byte)r3;
                    }
                    break;
                }

                #endregion
                #endregion

                default:
                    throw new ApplicationException();
            }
        }

        /// <summary>
        /// Uses the same B, G, R pixel walk as BlendNonSeparableRgba, but the mix weight is the
        /// result pixel's fourth byte scaled by the opacity factor before the full-opacity test.
        /// </summary>
        internal static void BlendNonSeparableWithOpacity(BlendingMode blendingMode, float alpha, byte[] input, byte[] result, int length)
        {
            switch (blendingMode)
            {
                #region Color blending modes
                #region Hue
                case BlendingMode.Hue:
                {

                    // The working variables are declared once per case, outside the loop, and
                    // reassigned for every pixel.
                    int b1, g1, r1;
                    int b2, g2, r2;

                    int b3, g3, r3, alpha3;

                    for (int i = 0; i < length; i += 4)
                    {
                        r1 = input[i + 2];
                        g1 = input[i + 1];
                        b1 = input[i];

                        r2 = result[i + 2];
                        g2 = result[i + 1];
                        b2 = result[i];
                        // Math.Round defaults to round-half-to-even, so a result byte of 255 with
                        // opacity 0.5 gives 127.5, which rounds to 128, and 200 with 0.5 gives
                        // exactly 100. Opacity 0.8 turns 255 into 204, so even an opaque result
                        // pixel is then mixed.
                        alpha3 = (int)Math.Round(result[i + 3] * alpha);

                        BlendingMath.BlendHue(r1, g1, b1, r2, g2, b2, out r3, out g3, out b3);

                        // Full replacement happens only when the scaled weight is exactly 255. Any
                        // lower value mixes the blended color with the original input byte.
                        if (alpha3 != 255)
                        {
                            b3 = BlendingMath.MixInt(input[i], b3, alpha3);
                            g3 = BlendingMath.MixInt(input[i + 1], g3, alpha3);
                            r3 = BlendingMath.MixInt(input[i + 2], r3, alpha3);
                        }

                        input[i] = (byte)b3;
                        input[i + 1] = (byte)g3;
                        input[i + 2] = (byte)r3;
                    }

                }
                break;

                #endregion

                #region Saturation
                // The Saturation, Color and Luminosity cases repeat the Hue case step for step,
                // differing only in the color routine they call.
                case BlendingMode.Saturation:
                {

                    int b1, g1, r1;
                    int b2, g2, r2;

                    int b3, g3, r3, alpha3;

                    for (int i = 0; i < length; i += 4)
                    {
                        r1 = input[i + 2];
                        g1 = input[i + 1];
                        b1 = input[i];

                        r2 = result[i + 2];
                        g2 = result[i + 1];
                        b2 = result[i];
                        alpha3 = (int)Math.Round(result[i + 3] * alpha);

                        // MixColorsInt receives input as its first color, matching the argument
                        // order used in BlendNonSeparableRgba.
                        BlendingMath.MixColorsInt(r1, g1, b1, r2, g2, b2, out r3, out g3, out b3);

                        if (alpha3 != 255)
                        {
                            b3 = BlendingMath.MixInt(input[i], b3, alpha3);
                            g3 = BlendingMath.MixInt(input[i + 1], g3, alpha3);
                            r3 = BlendingMath.MixInt(input[i + 2], r3, alpha3);
                        }

                        input[i] = (byte)b3;
                        input[i + 1] = (byte)g3;
                        input[i + 2] = (byte)r3;
                    }

                }
                break;

                #endregion

                #region Color
                case BlendingMode.Color:
                {

                    int b1, g1, r1;
                    int b2, g2, r2;

                    int b3, g3, r3, alpha3;

                    for (int i = 0; i < length; i += 4)
                    {
                        r1 = input[i + 2];
                        g1 = input[i + 1];
                        b1 = input[i];

                        r2 = result[i + 2];
                        g2 = result[i + 1];
                        b2 = result[i];
                        alpha3 = (int)Math.Round(result[i + 3] * alpha);

                        BlendingMath.BlendColor(r1, g1, b1, r2, g2, b2, out r3, out g3, out b3);

                        if (alpha3 != 255)
                        {
                            b3 = BlendingMath.MixInt(input[i], b3, alpha3);
                            g3 = BlendingMath.MixInt(input[i + 1], g3, alpha3);
                            r3 = BlendingMath.MixInt(input[i + 2], r3, alpha3);
                        }

                        input[i] = (byte)b3;
                        input[i + 1] = (byte)g3;
                        input[i + 2] = (byte)r3;
                    }

                }
                break;

                #endregion

                #region Luminosity
                case BlendingMode.Luminosity:
                {

                    int b1, g1, r1;
                    int b2, g2, r2;

                    int b3, g3, r3, alpha3;

                    for (int i = 0; i < length; i += 4)
                    {
                        r1 = input[i + 2];
                        g1 = input[i + 1];
                        b1 = input[i];

                        r2 = result[i + 2];
                        g2 = result[i + 1];
                        b2 = result[i];
                        alpha3 = (int)Math.Round(result[i + 3] * alpha);

                        BlendingMath.BlendLuminosity(r1, g1, b1, r2, g2, b2, out r3, out g3, out b3);

                        if (alpha3 != 255)
                        {
                            b3 = BlendingMath.MixInt(input[i], b3, alpha3);
                            g3 = BlendingMath.MixInt(input[i + 1], g3, alpha3);
                            r3 = BlendingMath.MixInt(input[i + 2], r3, alpha3);
                        }

                        input[i] = (byte)b3;
                        input[i + 1] = (byte)g3;
                        input[i + 2] = (byte)r3;
                    }

                }
                break;
                #endregion

                #endregion

                // Modes other than the four non-separable ones throw ApplicationException without
                // a message.
                default:
                    throw new ApplicationException();
            }
        }

        #endregion
    }
}
