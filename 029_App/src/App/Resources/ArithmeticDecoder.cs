namespace App.Resources
{
    /// <summary>
    /// Reads bits from a byte array: the fixed-length fields of Huffman-coded JBIG2 data and code
    /// table segments.
    /// </summary>
    internal sealed class ArithmeticDecoder
    {
        private readonly byte[] data;
        private readonly int length;
        private readonly bool lsbFirst;
        private long bitPosition;

        private ArithmeticDecoder(byte[] data, int length, bool lsbFirst)
        {
            this.data = data;
            this.length = length;
            this.lsbFirst = lsbFirst;
        }

        /// <summary>
        /// Creates a reader of the first <paramref name="length"/> bytes of <paramref name="data"/>.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="length">The length of the data.</param>
        /// <param name="lsbFirst">A value indicating whether the bits of a byte are read from its lowest bit.</param>
        internal static ArithmeticDecoder Create(byte[] data, int length, bool lsbFirst)
        {
            return new ArithmeticDecoder(data, length, lsbFirst);
        }

        /// <summary>
        /// Reads <paramref name="count"/> bits (0 to 32), the first bit read being the highest. Data that
        /// ends before the bits is corrupted (a Huffman coded strip only ends with its out-of-band code).
        /// </summary>
        /// <param name="count">The count of bits.</param>
        internal uint ReadBits(int count)
        {
            uint value = 0;
            for (int i = 0; i < count; i++)
            {
                int byteIndex = (int)(bitPosition >> 3);
                if (byteIndex >= length)
                    throw new Vintasoft.Imaging.Codecs.Jbig2DecoderException(LevelCode.Error);
                int shift = (int)(bitPosition & 7);
                int bit = (data[byteIndex] >> (lsbFirst ? shift : 7 - shift)) & 1;
                value = (value << 1) | (uint)bit;
                bitPosition++;
            }
            return value;
        }

        /// <summary>
        /// Skips <paramref name="count"/> bits.
        /// </summary>
        /// <param name="count">The count of bits.</param>
        internal void SkipBits(int count)
        {
            bitPosition += count;
        }

        /// <summary>
        /// Moves to the start of the next byte, unless already at the start of a byte.
        /// </summary>
        internal void AlignToByte()
        {
            bitPosition = (bitPosition + 7) & ~7L;
        }

        /// <summary>
        /// Returns the index of the byte that holds the next bit.
        /// </summary>
        internal int GetBytePosition()
        {
            return (int)(bitPosition >> 3);
        }
    }
}
