using System;

namespace ColorConversion
{
    /// <summary>
    /// Multilinear interpolation in the colour lookup tables of the ICC transforms. A table is
    /// an array of grid points (the first input channel varies slowest), each holding the output
    /// channels. Overloads that take a grid size array get coordinates in grid units; overloads
    /// that take one grid point count get coordinates in 0..1.
    /// </summary>
    internal static partial class LutInterpolator
    {
        /// <summary>
        /// Interpolates a table of any input count; coordinates are in grid units.
        /// </summary>
        internal static void Evaluate(double[] input, double[][] lut, int[] gridSizes, double[] output)
        {
            // Coordinates are in grid units, so each input[i] should lie in 0..gridSizes[i]-1.
            // Values outside that range are clamped below.
            int inputCount = input.Length;
            int[] lower = new int[inputCount];
            double[] fraction = new double[inputCount];
            int[] strides = new int[inputCount];
            int stride = 1;
            // Strides are built from the last axis back, so the last input varies fastest. For
            // grid sizes {17, 17, 17} the strides are {289, 17, 1}.
            for (int i = inputCount - 1; i >= 0; i--)
            {
                strides[i] = stride;
                stride *= gridSizes[i];
                // Clamping keeps every grid index computed below inside the table.
                double x = Math.Max(0.0, Math.Min(input[i], gridSizes[i] - 1));
                int low = (int)Math.Floor(x);
                // At the top edge the cell is moved down by one so that low + 1 is still a grid
                // point; the fraction then becomes 1. With 17 points, x = 16 gives low 15 and
                // fraction 1.0. A one-point axis keeps low at 0.
                if (low >= gridSizes[i] - 1)
                    low = Math.Max(0, gridSizes[i] - 2);
                lower[i] = low;
                // An axis with a single grid point has no neighbour to blend with, so it
                // contributes no fraction.
                fraction[i] = gridSizes[i] > 1 ? x - low : 0.0;
            }

            // Output is a running sum over the corners, so it must start at zero. Any earlier
            // content in the caller's array would otherwise be added in.
            for (int c = 0; c < output.Length; c++)
                output[c] = 0.0;

            // A cell has 2^inputCount corners, for example 8 for three inputs and 16 for four.
            int cornerCount = 1 << inputCount;
            for (int corner = 0; corner < cornerCount; corner++)
            {
                double weight = 1.0;
                int index = 0;
                for (int i = 0; i < inputCount; i++)
                {
                    // Bit i of the corner number chooses the lower or upper grid point on axis i.
                    bool upper = (corner & (1 << i)) != 0;
                    // A one-point axis has no upper neighbour. Dropping the corner here means its
                    // index is never formed, because that index would fall outside the table.
                    if (upper && gridSizes[i] < 2)
                    {
                        weight = 0.0;
                        break;
                    }
                    weight *= upper ? fraction[i] : 1.0 - fraction[i];
                    index += (lower[i] + (upper ? 1 : 0)) * strides[i];
                }
                // Corners with zero weight add nothing, so their table reads are skipped.
                if (weight == 0.0)
                    continue;
                for (int c = 0; c < output.Length; c++)
                    output[c] += weight * lut[c][index];
            }
        }

        static double[] Run(double[] input, double[][] lut, int[] gridSizes, int outputCount)
        {
            // A new output array is allocated on every call, so concurrent callers share no
            // scratch state.
            double[] output = new double[outputCount];
            Evaluate(input, lut, gridSizes, output);
            return output;
        }

        static int[] Uniform(int inputCount, int gridPointCount)
        {
            int[] sizes = new int[inputCount];
            for (int i = 0; i < inputCount; i++)
                sizes[i] = gridPointCount;
            return sizes;
        }

        internal static void Evaluate(double x, double[][] lut, out double v0, out double v1, out double v2)
        {
            // The one-input overloads take their grid size from the length of the first channel's
            // table and ignore any grid size array. Their input is already in grid units.
            double[] o = Run(new double[] { x }, lut, new int[] { lut[0].Length }, 3);
            v0 = o[0]; v1 = o[1]; v2 = o[2];
        }

        internal static void Evaluate(double x, double[][] lut, out double v0, out double v1, out double v2, out double v3)
        {
            double[] o = Run(new double[] { x }, lut, new int[] { lut[0].Length }, 4);
            v0 = o[0]; v1 = o[1]; v2 = o[2]; v3 = o[3];
        }

        internal static void Evaluate(double x, double y, double z, double[][] lut, int[] gridSizes, out double v0, out double v1, out double v2)
        {
            double[] o = Run(new double[] { x, y, z }, lut, gridSizes, 3);
            v0 = o[0]; v1 = o[1]; v2 = o[2];
        }

        internal static void Evaluate(double x, double y, double z, double[][] lut, int[] gridSizes, out double v0, out double v1, out double v2, out double v3)
        {
            double[] o = Run(new double[] { x, y, z }, lut, gridSizes, 4);
            v0 = o[0]; v1 = o[1]; v2 = o[2]; v3 = o[3];
        }

        internal static void Evaluate(double x, double y, double z, double w, double[][] lut, int[] gridSizes, out double v0, out double v1, out double v2)
        {
            double[] o = Run(new double[] { x, y, z, w }, lut, gridSizes, 3);
            v0 = o[0]; v1 = o[1]; v2 = o[2];
        }

        internal static void Evaluate(double x, double y, double z, double[][] lut, int gridPointCount, out double v0, out double v1, out double v2)
        {
            // Inputs in 0..1 are scaled to grid units. With 17 points, 0.25 becomes 4.
            int n = gridPointCount - 1;
            double[] o = Run(new double[] { x * n, y * n, z * n }, lut, Uniform(3, gridPointCount), 3);
            v0 = o[0]; v1 = o[1]; v2 = o[2];
        }

        internal static void Evaluate(double x, double y, double z, double[][] lut, int gridPointCount, out double v0, out double v1, out double v2, out double v3)
        {
            int n = gridPointCount - 1;
            double[] o = Run(new double[] { x * n, y * n, z * n }, lut, Uniform(3, gridPointCount), 4);
            v0 = o[0]; v1 = o[1]; v2 = o[2]; v3 = o[3];
        }

        internal static void Evaluate(double x, double y, double z, double[] lut, int gridPointCount, out double v0)
        {
            // The flat single-output table is wrapped as a one-channel table so that the general
            // routine can index it as lut[0].
            double[][] points = new double[][] { lut };
            int n = gridPointCount - 1;
            v0 = Run(new double[] { x * n, y * n, z * n }, points, Uniform(3, gridPointCount), 1)[0];
        }

        /// <summary>
        /// Four inputs in 0..1, uniform grid.
        /// </summary>
        internal static void Interpolate(double x, double y, double z, double w, double[][] lut, int gridPointCount, out double v0, out double v1, out double v2)
        {
            int n = gridPointCount - 1;
            double[] o = Run(new double[] { x * n, y * n, z * n, w * n }, lut, Uniform(4, gridPointCount), 3);
            v0 = o[0]; v1 = o[1]; v2 = o[2];
        }

        /// <summary>
        /// Four inputs in grid units.
        /// </summary>
        internal static void Interpolate(double x, double y, double z, double w, double[][] lut, int[] gridSizes, out double v0, out double v1, out double v2)
        {
            // This only forwards to the grid-unit Evaluate overload with the same arguments.
            Evaluate(x, y, z, w, lut, gridSizes, out v0, out v1, out v2);
        }
    }
}
