using Vintasoft.Imaging.Utils;

namespace RawInternal
{
    /// <summary>
    /// Unpacks raw samples stored as a big-endian bit stream of bitsPerSample bits.
    /// </summary>
    internal class CrwDecoder
    {
        internal ushort[] Decompress(byte[] data, int rawWidth, int rows, int bitsPerSample, int width, int wordBits, IProgressController progressController, object sender)
        {
            ushort[] result = new ushort[rawWidth * rows];
            long bitPosition = 0;
            long totalBits = (long)data.Length * 8;
            // Stops before a sample whose bits would run past the data, so a short buffer leaves
            // the trailing samples at 0.
            for (int i = 0; i < result.Length && bitPosition + bitsPerSample <= totalBits; i++)
            {
                int value = 0;
                // Bits are taken most significant first: with 12 bits, bytes AB CD EF give the
                // samples ABC and DEF.
                for (int b = 0; b < bitsPerSample; b++, bitPosition++)
                    value = (value << 1) | ((data[bitPosition >> 3] >> (7 - (int)(bitPosition & 7))) & 1);
                result[i] = (ushort)value;
            }
            return result;
        }
    }
}
