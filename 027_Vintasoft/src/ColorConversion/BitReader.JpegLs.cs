using Vintasoft.Imaging.Codecs.ImageFiles;

namespace ColorConversion
{
    /// <summary>
    /// Reading of JPEG-LS coded data (ITU-T T.87, A.1): the byte after a 0xFF byte holds 7 bits (its first bit is a stuffed 0).
    /// </summary>
    internal partial class BitReader
    {
        private bool jpegLsStuffing;

        private bool afterFF;

        /// <summary>
        /// Reads dataLength bytes of JPEG-LS coded data starting at position of the source.
        /// </summary>
        internal BitReader(ImageFileSource source, long position, int dataLength, bool jpegLsStuffing)
            : this(source, position, dataLength)
        {
            this.jpegLsStuffing = jpegLsStuffing;
        }

        /// <summary>
        /// Counts the 0-bits before the next 1-bit, and reads that 1-bit.
        /// </summary>
        internal int ReadUnary()
        {
            int count = 0;
            while (ReadBit() == 0)
                count++;
            return count;
        }

        /// <summary>
        /// Gives the next count bits without reading them.
        /// </summary>
        internal int PeekBits(int count)
        {
            int savedPosition = position, savedBuffer = bitBuffer, savedCount = bitCount;
            bool savedAfterFF = afterFF;
            int value = ReadBits(count);
            position = savedPosition;
            bitBuffer = savedBuffer;
            bitCount = savedCount;
            afterFF = savedAfterFF;
            return value;
        }

        private void FillJpegLs()
        {
            if (position < data.Length)
            {
                bitBuffer = data[position++];
                bitCount = afterFF ? 7 : 8;
                afterFF = bitBuffer == 0xFF;
            }
            else
            {
                bitBuffer = 0xFF;
                bitCount = 8;
            }
        }
    }
}
