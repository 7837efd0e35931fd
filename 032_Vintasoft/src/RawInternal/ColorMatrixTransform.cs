using System;

namespace RawInternal
{
    /// <summary>
    /// Applies a 3x3 colour matrix to three samples and packs the result as 16-bit values.
    /// </summary>
    internal class ColorMatrixTransform
    {
        internal double[] GetMatrix(double[] colorTable)
        {
            return (double[])colorTable.Clone();
        }

        internal static void Pack(double[] matrix, int c0, int c1, int c2, byte[] destination, int offset)
        {
            for (int i = 0; i < 3; i++)
            {
                double v = matrix[i * 3] * c0 + matrix[i * 3 + 1] * c1 + matrix[i * 3 + 2] * c2;
                ushort s = (ushort)Math.Max(0, Math.Min(65535, Math.Round(v)));
                destination[offset + i * 2] = (byte)s;
                destination[offset + i * 2 + 1] = (byte)(s >> 8);
            }
        }
    }
}
