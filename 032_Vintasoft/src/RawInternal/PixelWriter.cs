using System;

using Vintasoft.Imaging;
using Vintasoft.Imaging.Utils;

namespace RawInternal
{
    /// <summary>
    /// Final pass over the written 16-bit samples: converts the linear values to the sRGB gamma.
    /// </summary>
    internal class PixelWriter
    {
        static ushort[] gammaTable;

        internal void Process(PixelManipulator pm, PixelFormat pixelFormat, int height, int width, IProgressController progressController, object sender)
        {
            Write(pm, pixelFormat, height, width, progressController, sender);
        }

        internal void Write(PixelManipulator pm, PixelFormat pixelFormat, int height, int width, IProgressController progressController, object sender)
        {
            // Other pixel formats are left unchanged.
            if (pixelFormat != PixelFormat.Bgr48)
                return;
            ushort[] table = GetGammaTable();
            // Bgr48 takes 3 channels of 2 little-endian bytes, so 6 bytes per pixel.
            int length = width * 6;
            byte[] row = new byte[length];
            for (int y = 0; y < height; y++)
            {
                // On cancel, the rows from y down stay linear, so the image is only partly
                // converted.
                if (progressController != null && progressController.IsCanceled)
                    return;
                pm.ReadRowDataUnsafe(y, row, 0, length);
                for (int i = 0; i < length; i += 2)
                {
                    ushort v = table[row[i] | (row[i + 1] << 8)];
                    row[i] = (byte)v;
                    row[i + 1] = (byte)(v >> 8);
                }
                pm.WriteRowDataUnsafe(y, row, 0, length);
            }
        }

        static ushort[] GetGammaTable()
        {
            // The table is built once and shared by all instances; two threads may both build it,
            // but they get equal tables.
            if (gammaTable == null)
            {
                ushort[] table = new ushort[65536];
                for (int i = 0; i < table.Length; i++)
                {
                    double l = i / 65535.0;
                    // sRGB transfer function: linear 0.5 gives about 0.7354, so entry 32768 holds
                    // about 48190.
                    double v = l <= 0.0031308 ? 12.92 * l : 1.055 * Math.Pow(l, 1 / 2.4) - 0.055;
                    table[i] = (ushort)Math.Round(Math.Max(0, Math.Min(1, v)) * 65535);
                }
                gammaTable = table;
            }
            return gammaTable;
        }
    }
}
