using System.IO;
using System.Threading;
using Vintasoft.Imaging.Codecs.ImageFiles;
using Vintasoft.Imaging.Codecs.ImageFiles.Jpeg;

namespace ColorConversion
{
    /// <summary>
    /// Reads the entropy-coded data of a JPEG scan bit by bit, most significant bit first
    /// (ITU-T T.81, F.2.2.4 and F.2.2.5): a byte 0xFF followed by a stuffed 0x00 is one data byte
    /// 0xFF; at a marker, or past the end of the data, the reader gives 1-bits.
    /// </summary>
    internal partial class BitReader
    {
        private readonly byte[] data;

        private int position;

        private int bitBuffer;

        private int bitCount;

        /// <summary>
        /// Reads dataLength bytes of coded data starting at position of the source.
        /// </summary>
        internal BitReader(ImageFileSource source, long position, int dataLength)
        {
            data = new byte[dataLength];
            Stream stream = source.Stream;
            lock (stream)
            {
                source.Position = position;
                source.ReadBytes(data, 0, dataLength);
            }
        }

        /// <summary>
        /// Reads one bit.
        /// </summary>
        internal int ReadBit()
        {
            if (bitCount == 0)
                Fill();
            bitCount--;
            return (bitBuffer >> bitCount) & 1;
        }

        /// <summary>
        /// Reads count bits as an unsigned number (0 bits give 0).
        /// </summary>
        internal int ReadBits(int count)
        {
            int value = 0;
            for (int i = 0; i < count; i++)
                value = (value << 1) | ReadBit();
            return value;
        }

        internal void SkipBits(int count)
        {
            ReadBits(count);
        }

        /// <summary>
        /// Decodes one symbol with the table (DECODE procedure, F.2.2.3).
        /// </summary>
        internal int DecodeValue(HuffmanTable table)
        {
            int[] maxCode = table.GetMaxCode();
            int code = ReadBit();
            int length = 1;
            while (code > maxCode[length])
            {
                code = (code << 1) | ReadBit();
                length++;
            }
            if (length > 16)
                throw new JpegFileException();
            return table.GetValues()[table.GetValuePointer()[length] + code - table.GetMinCode()[length]];
        }

        /// <summary>
        /// Drops the bits left in the current byte and moves past a restart marker (RSTm).
        /// </summary>
        internal void Restart()
        {
            bitCount = 0;
            if (position + 1 < data.Length && data[position] == 0xFF && data[position + 1] >= 0xD0 && data[position + 1] <= 0xD7)
                position += 2;
        }

        /// <summary>
        /// Gives the signed value of a difference of t bits (EXTEND procedure, F.2.2.1).
        /// </summary>
        internal static int ExtendValue(int value, int t)
        {
            if (t == 0)
                return 0;
            return value < (1 << (t - 1)) ? value - (1 << t) + 1 : value;
        }

        private void Fill()
        {
            if (jpegLsStuffing)
            {
                FillJpegLs();
                return;
            }
            int value = 0xFF;
            if (position < data.Length)
            {
                if (data[position] != 0xFF)
                    value = data[position++];
                else if (position + 1 < data.Length && data[position + 1] == 0)
                    position += 2;
            }
            bitBuffer = value;
            bitCount = 8;
        }
    }
}
