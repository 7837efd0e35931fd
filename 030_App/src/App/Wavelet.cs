namespace App
{
    using System;

    /// <summary>
    /// One-dimensional wavelet lifting with symmetric extension (T.800, Annex F): the reversible
    /// 5/3 filter on integers and the irreversible 9/7 filter on floats. A line covers the
    /// absolute coordinates [i0, i0 + n); even coordinates are low-pass samples.
    /// </summary>
    internal static class Wavelet
    {
        const float Alpha = -1.586134342059924f;
        const float Beta = -0.052980118572961f;
        const float Gamma = 0.882911075530934f;
        const float Delta = 0.443506852043971f;
        const float K = 1.230174104914001f;

        static int Mirror(int i, int i0, int i1)
        {
            while (i < i0 || i >= i1)
            {
                if (i < i0)
                    i = 2 * i0 - i;
                if (i >= i1)
                    i = 2 * (i1 - 1) - i;
            }
            return i;
        }

        static int GetI(int[] x, int i, int i0, int i1)
        {
            return x[Mirror(i, i0, i1) - i0];
        }

        static float GetF(float[] x, int i, int i0, int i1)
        {
            return x[Mirror(i, i0, i1) - i0];
        }

        static int FirstOfParity(int i0, int parity)
        {
            return ((i0 & 1) == parity) ? i0 : i0 + 1;
        }

        internal static void Forward53(int[] x, int i0, int n)
        {
            int i1 = i0 + n;
            if (n == 1)
            {
                if ((i0 & 1) != 0)
                    x[0] *= 2;
                return;
            }
            for (int i = FirstOfParity(i0, 1); i < i1; i += 2)
                x[i - i0] -= (GetI(x, i - 1, i0, i1) + GetI(x, i + 1, i0, i1)) >> 1;
            for (int i = FirstOfParity(i0, 0); i < i1; i += 2)
                x[i - i0] += (GetI(x, i - 1, i0, i1) + GetI(x, i + 1, i0, i1) + 2) >> 2;
        }

        internal static void Inverse53(int[] x, int i0, int n)
        {
            int i1 = i0 + n;
            if (n == 1)
            {
                if ((i0 & 1) != 0)
                    x[0] >>= 1;
                return;
            }
            for (int i = FirstOfParity(i0, 0); i < i1; i += 2)
                x[i - i0] -= (GetI(x, i - 1, i0, i1) + GetI(x, i + 1, i0, i1) + 2) >> 2;
            for (int i = FirstOfParity(i0, 1); i < i1; i += 2)
                x[i - i0] += (GetI(x, i - 1, i0, i1) + GetI(x, i + 1, i0, i1)) >> 1;
        }

        static void Lift(float[] x, int i0, int i1, int parity, float c)
        {
            for (int i = FirstOfParity(i0, parity); i < i1; i += 2)
                x[i - i0] += c * (GetF(x, i - 1, i0, i1) + GetF(x, i + 1, i0, i1));
        }

        static void Scale(float[] x, int i0, int i1, int parity, float c)
        {
            for (int i = FirstOfParity(i0, parity); i < i1; i += 2)
                x[i - i0] *= c;
        }

        internal static void Forward97(float[] x, int i0, int n)
        {
            int i1 = i0 + n;
            if (n == 1)
            {
                if ((i0 & 1) != 0)
                    x[0] *= 2;
                return;
            }
            Lift(x, i0, i1, 1, Alpha);
            Lift(x, i0, i1, 0, Beta);
            Lift(x, i0, i1, 1, Gamma);
            Lift(x, i0, i1, 0, Delta);
            Scale(x, i0, i1, 1, K);
            Scale(x, i0, i1, 0, 1 / K);
        }

        internal static void Inverse97(float[] x, int i0, int n)
        {
            int i1 = i0 + n;
            if (n == 1)
            {
                if ((i0 & 1) != 0)
                    x[0] /= 2;
                return;
            }
            Scale(x, i0, i1, 0, K);
            Scale(x, i0, i1, 1, 1 / K);
            Lift(x, i0, i1, 0, -Delta);
            Lift(x, i0, i1, 1, -Gamma);
            Lift(x, i0, i1, 0, -Beta);
            Lift(x, i0, i1, 1, -Alpha);
        }
    }

    /// <summary>
    /// A rectangle of samples or wavelet coefficients in absolute coordinates [X0, X1) x [Y0, Y1).
    /// Reversible data lives in <see cref="I"/>, irreversible data in <see cref="F"/>.
    /// </summary>
    internal sealed class Plane
    {
        internal int X0, Y0, X1, Y1;
        internal int[] I;
        internal float[] F;

        internal Plane(int x0, int y0, int x1, int y1, bool reversible)
        {
            X0 = x0;
            Y0 = y0;
            X1 = Math.Max(x0, x1);
            Y1 = Math.Max(y0, y1);
            if (reversible)
                I = new int[Width * Height];
            else
                F = new float[Width * Height];
        }

        internal int Width
        {
            get { return X1 - X0; }
        }

        internal int Height
        {
            get { return Y1 - Y0; }
        }

        static int CeilHalf(int v)
        {
            return (v + 1) >> 1;
        }

        static int FloorHalf(int v)
        {
            return v >> 1;
        }

        /// <summary>
        /// Runs a 1-D filter over every row of a w x h rectangle; rows start at coordinate x0.
        /// </summary>
        static void FilterRows<T>(T[] data, int w, int h, int x0, Action<T[], int, int> filter)
        {
            T[] row = new T[w];
            for (int y = 0; y < h; y++)
            {
                Array.Copy(data, y * w, row, 0, w);
                filter(row, x0, w);
                Array.Copy(row, 0, data, y * w, w);
            }
        }

        /// <summary>
        /// Runs a 1-D filter over every column of a w x h rectangle; columns start at coordinate y0.
        /// </summary>
        static void FilterColumns<T>(T[] data, int w, int h, int y0, Action<T[], int, int> filter)
        {
            T[] col = new T[h];
            for (int x = 0; x < w; x++)
            {
                for (int y = 0; y < h; y++) col[y] = data[y * w + x];
                filter(col, y0, h);
                for (int y = 0; y < h; y++) data[y * w + x] = col[y];
            }
        }

        /// <summary>
        /// One level of the 2-D forward transform (vertical, then horizontal) and the split into
        /// the LL, HL, LH and HH subbands.
        /// </summary>
        internal Plane[] Decompose()
        {
            bool rev = I != null;
            int w = Width, h = Height;
            if (w > 0 && h > 0)
            {
                if (rev)
                {
                    FilterColumns(I, w, h, Y0, Wavelet.Forward53);
                    FilterRows(I, w, h, X0, Wavelet.Forward53);
                }
                else
                {
                    FilterColumns(F, w, h, Y0, Wavelet.Forward97);
                    FilterRows(F, w, h, X0, Wavelet.Forward97);
                }
            }
            Plane[] bands = CreateBands(X0, Y0, X1, Y1, rev);
            for (int y = Y0; y < Y1; y++)
                for (int x = X0; x < X1; x++)
                {
                    Plane b = bands[((y & 1) << 1) | (x & 1)];
                    int dst = (FloorHalf(y) - b.Y0) * b.Width + FloorHalf(x) - b.X0;
                    int src = (y - Y0) * w + x - X0;
                    if (rev) b.I[dst] = I[src]; else b.F[dst] = F[src];
                }
            return bands;
        }

        /// <summary>
        /// Creates the subbands of one level of the rectangle, in the order LL, HL, LH, HH.
        /// </summary>
        internal static Plane[] CreateBands(int x0, int y0, int x1, int y1, bool rev)
        {
            return new Plane[] {
                new Plane(CeilHalf(x0), CeilHalf(y0), CeilHalf(x1), CeilHalf(y1), rev),
                new Plane(FloorHalf(x0), CeilHalf(y0), FloorHalf(x1), CeilHalf(y1), rev),
                new Plane(CeilHalf(x0), FloorHalf(y0), CeilHalf(x1), FloorHalf(y1), rev),
                new Plane(FloorHalf(x0), FloorHalf(y0), FloorHalf(x1), FloorHalf(y1), rev) };
        }

        /// <summary>
        /// One level of the 2-D inverse transform: interleaves the four subbands into a rectangle
        /// and filters it horizontally, then vertically.
        /// </summary>
        internal static Plane Compose(Plane[] bands, int x0, int y0, int x1, int y1)
        {
            bool rev = bands[0].I != null;
            Plane p = new Plane(x0, y0, x1, y1, rev);
            int w = p.Width, h = p.Height;
            for (int y = y0; y < y1; y++)
                for (int x = x0; x < x1; x++)
                {
                    Plane b = bands[((y & 1) << 1) | (x & 1)];
                    int src = (FloorHalf(y) - b.Y0) * b.Width + FloorHalf(x) - b.X0;
                    int dst = (y - y0) * w + x - x0;
                    if (rev) p.I[dst] = b.I[src]; else p.F[dst] = b.F[src];
                }
            if (w == 0 || h == 0)
                return p;
            if (rev)
            {
                FilterRows(p.I, w, h, x0, Wavelet.Inverse53);
                FilterColumns(p.I, w, h, y0, Wavelet.Inverse53);
            }
            else
            {
                FilterRows(p.F, w, h, x0, Wavelet.Inverse97);
                FilterColumns(p.F, w, h, y0, Wavelet.Inverse97);
            }
            return p;
        }
    }
}
