using System;

namespace ColorConversion
{
    internal partial class FastDctTables
    {
        /// <summary>
        /// The 8x8 basis matrix, entry [k * 8 + x] = Scale / 2 * C(k) * cos((2x + 1)k pi / 16) with
        /// C(0) = 1 / sqrt(2), else 1 (ITU-T T.81, A.3.3), built as JpegInverseDct builds its own.
        /// </summary>
        private static int[] CreateBasisMatrix()
        {
            int[] result = new int[64];
            for (int k = 0; k < 8; k++)
            {
                double c = k == 0 ? 1d / Math.Sqrt(2d) : 1d;
                for (int x = 0; x < 8; x++)
                    result[k * 8 + x] = (int)Math.Round(Scale / 2d * c * Math.Cos((2 * x + 1) * k * Math.PI / 16d));
            }
            return result;
        }
    }
}
