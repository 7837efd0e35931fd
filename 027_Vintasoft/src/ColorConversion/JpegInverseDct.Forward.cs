using System;

namespace ColorConversion
{
    internal partial class JpegInverseDct
    {
        /// <summary>
        /// Per-frequency factors of the forward transform: sqrt(2) * C(k) * ScaleFactors[k], so that
        /// a row and a column pass give F(v, u) * 8 * ScaleFactors[v] * ScaleFactors[u], which the
        /// quantization multipliers bring back to F(v, u) / Q(v, u).
        /// </summary>
        private static double[] forwardBasis;

        /// <summary>
        /// Forward DCT (ITU-T T.81, A.3.3) of one 8x8 block of level-shifted samples and its
        /// quantization (A.3.4) with the multipliers of table slot 0 or 1. The samples are read from
        /// offset on, rowLength apart; the quantized coefficients are given in zigzag order.
        /// </summary>
        internal void ForwardDct(double[] samples, int offset, int rowLength, int tableIndex, int[] coefficients)
        {
            double[] basis = forwardBasis;
            if (basis == null)
            {
                basis = new double[64];
                for (int k = 0; k < 8; k++)
                {
                    double c = k == 0 ? 1d / Math.Sqrt(2d) : 1d;
                    for (int x = 0; x < 8; x++)
                        basis[k * 8 + x] = Math.Sqrt(2d) * c * ScaleFactors[k] * Math.Cos((2 * x + 1) * k * Math.PI / 16d);
                }
                forwardBasis = basis;
            }
            double[] rows = new double[64];
            for (int y = 0; y < 8; y++)
            {
                int rowStart = offset + y * rowLength;
                for (int u = 0; u < 8; u++)
                {
                    double sum = 0d;
                    for (int x = 0; x < 8; x++)
                        sum += samples[rowStart + x] * basis[u * 8 + x];
                    rows[y * 8 + u] = sum;
                }
            }
            double[] multipliers = quantMultipliers[tableIndex];
            for (int v = 0; v < 8; v++)
            {
                for (int u = 0; u < 8; u++)
                {
                    double sum = 0d;
                    for (int y = 0; y < 8; y++)
                        sum += rows[y * 8 + u] * basis[v * 8 + y];
                    int index = v * 8 + u;
                    coefficients[JpegTables.ZigZagOrder[index]] = (int)Math.Round(sum * multipliers[index]);
                }
            }
        }
    }
}
