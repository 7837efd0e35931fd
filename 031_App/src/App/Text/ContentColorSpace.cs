using System;
using System.Drawing;

namespace App.Text
{
    /// <summary>
    /// The families of colour spaces the content renderer converts (PDF 32000-1, 8.6).
    /// </summary>
    internal enum ContentColorSpaceKind
    {
        Gray,
        Rgb,
        Cmyk,
        Lab,
        Indexed,
        Pattern,
        Tint,
    }

    /// <summary>
    /// A colour space of the content renderer: converts colour components to a device colour.
    /// </summary>
    internal sealed class ContentColorSpace
    {
        /// <summary>
        /// These instances are shared. Their settable fields must stay unchanged, or every user of
        /// the device space would see the change.
        /// </summary>
        internal static readonly ContentColorSpace DeviceGray = new ContentColorSpace(ContentColorSpaceKind.Gray, 1);
        internal static readonly ContentColorSpace DeviceRgb = new ContentColorSpace(ContentColorSpaceKind.Rgb, 3);
        internal static readonly ContentColorSpace DeviceCmyk = new ContentColorSpace(ContentColorSpaceKind.Cmyk, 4);
        internal static readonly ContentColorSpace Pattern = new ContentColorSpace(ContentColorSpaceKind.Pattern, 1);

        internal readonly ContentColorSpaceKind Kind;
        internal readonly int ComponentCount;

        /// <summary>Base space of Indexed, alternate space of Separation/DeviceN.</summary>
        internal ContentColorSpace Base;

        /// <summary>Indexed: highest index and the colour table.</summary>
        internal int HighValue;
        internal byte[] Lookup;

        /// <summary>Lab: white point and the a*/b* ranges.</summary>
        internal float[] WhitePoint = new float[] { 0.9505f, 1f, 1.089f };
        internal float[] Range = new float[] { -100, 100, -100, 100 };

        /// <summary>Separation/DeviceN: the tint transform into the alternate space (null: unknown).</summary>
        internal Func<float[], float[]> TintTransform;

        internal ContentColorSpace(ContentColorSpaceKind kind, int componentCount)
        {
            Kind = kind;
            ComponentCount = componentCount;
        }

        /// <summary>
        /// The initial colour of the space (8.6.5 - 8.6.6).
        /// </summary>
        internal float[] GetInitialColor()
        {
            switch (Kind)
            {
                case ContentColorSpaceKind.Cmyk:
                    return new float[] { 0, 0, 0, 1 };
                case ContentColorSpaceKind.Lab:
                    // a* and b* start at 0 raised to the lower range bound. A range lying wholly
                    // below 0 is clamped later in LabToColor.
                    return new float[] { 0, Math.Max(0, Range[0]), Math.Max(0, Range[2]) };
                case ContentColorSpaceKind.Tint:
                    float[] ones = new float[ComponentCount];
                    for (int i = 0; i < ones.Length; i++)
                        ones[i] = 1;
                    return ones;
                default:
                    return new float[ComponentCount];
            }
        }

        /// <summary>
        /// Converts the components (the last ComponentCount values) to a colour; null for a pattern.
        /// </summary>
        internal Color? ToColor(float[] c)
        {
            switch (Kind)
            {
                case ContentColorSpaceKind.Gray:
                    return FromRgb(Get(c, 0), Get(c, 0), Get(c, 0));

                case ContentColorSpaceKind.Rgb:
                    return FromRgb(Get(c, 0), Get(c, 1), Get(c, 2));

                case ContentColorSpaceKind.Cmyk:
                    {
                        float k = Get(c, 3);
                        // This is a plain subtractive conversion. For example, C=1, M=0, Y=0,
                        // K=0.5 gives RGB (0, 0.5, 0.5), which is (0, 128, 128).
                        return FromRgb((1 - Get(c, 0)) * (1 - k), (1 - Get(c, 1)) * (1 - k), (1 - Get(c, 2)) * (1 - k));
                    }

                case ContentColorSpaceKind.Lab:
                    return LabToColor(Get(c, 0), Get(c, 1), Get(c, 2));

                case ContentColorSpaceKind.Indexed:
                    {
                        if (Base == null || Lookup == null)
                            return null;
                        int index = (int)Math.Round(Get(c, 0));
                        // The index is rounded and clamped to 0..HighValue. Table bytes past the
                        // end of Lookup read as 0.
                        index = Math.Max(0, Math.Min(HighValue, index));
                        int n = Base.ComponentCount;
                        float[] baseComponents = new float[n];
                        for (int i = 0; i < n; i++)
                        {
                            int offset = index * n + i;
                            float v = offset < Lookup.Length ? Lookup[offset] / 255f : 0;
                            if (Base.Kind == ContentColorSpaceKind.Lab)
                                v = i == 0 ? v * 100 : Base.Range[(i - 1) * 2] + v * (Base.Range[(i - 1) * 2 + 1] - Base.Range[(i - 1) * 2]);
                            baseComponents[i] = v;
                        }
                        return Base.ToColor(baseComponents);
                    }

                case ContentColorSpaceKind.Tint:
                    {
                        if (Base != null && TintTransform != null)
                        {
                            float[] alternate = TintTransform(c);
                            if (alternate != null)
                                return Base.ToColor(alternate);
                        }
                        // without a tint transform the tint is shown as a gray level (1 = full ink)
                        float tint = 0;
                        // The strongest component sets the gray level. For example, tint 0.25
                        // gives gray 0.75, which is 191.
                        for (int i = 0; i < c.Length; i++)
                            tint = Math.Max(tint, Get(c, i));
                        return FromRgb(1 - tint, 1 - tint, 1 - tint);
                    }

                case ContentColorSpaceKind.Pattern:
                    // the colour of an uncoloured pattern, in the underlying space
                    if (Base != null && c != null && c.Length > 0)
                        return Base.ToColor(c);
                    return null;

                default:
                    return null;
            }
        }

        static float Get(float[] c, int index)
        {
            // Missing components read as 0.
            if (c == null || index >= c.Length)
                return 0;
            return c[index];
        }

        static Color FromRgb(float r, float g, float b)
        {
            return Color.FromArgb(ToByte(r), ToByte(g), ToByte(b));
        }

        static int ToByte(float v)
        {
            // NaN and values at or below 0 give 0; values at or above 1 give 255.
            if (float.IsNaN(v) || v <= 0)
                return 0;
            if (v >= 1)
                return 255;
            return (int)Math.Round(v * 255);
        }

        /// <summary>
        /// CIE L*a*b* (8.6.5.4) to sRGB through XYZ.
        /// </summary>
        Color LabToColor(float l, float a, float b)
        {
            a = Math.Max(Range[0], Math.Min(Range[1], a));
            b = Math.Max(Range[2], Math.Min(Range[3], b));
            // For example, L=100, a=0, b=0 gives XYZ equal to the white point, and red is
            // 3.2406*0.9505 - 1.5372 - 0.4986*1.089, which is about 1.0, so 255.
            double m = (l + 16) / 116.0;
            double x = WhitePoint[0] * LabG(m + a / 500.0);
            double y = WhitePoint[1] * LabG(m);
            double z = WhitePoint[2] * LabG(m - b / 200.0);
            double r = 3.2406 * x - 1.5372 * y - 0.4986 * z;
            double g = -0.9689 * x + 1.8758 * y + 0.0415 * z;
            double bl = 0.0557 * x - 0.2040 * y + 1.0570 * z;
            return FromRgb((float)Gamma(r), (float)Gamma(g), (float)Gamma(bl));
        }

        static double LabG(double x)
        {
            // Below 6/29 the curve is linear with slope 3*(6/29)^2, which is 108/841.
            return x >= 6.0 / 29 ? x * x * x : 108.0 / 841 * (x - 4.0 / 29);
        }

        static double Gamma(double v)
        {
            // This is the sRGB transfer curve, which turns linear RGB into display values.
            return v <= 0.0031308 ? 12.92 * v : 1.055 * Math.Pow(v, 1 / 2.4) - 0.055;
        }
    }
}
