namespace AcquiredImageProcessing {
    using System;
    using Vintasoft.Twain;

    // Bit and pixel readers of the processing commands; BitReader's fields and constructor are in lars.cs.

    internal partial class BitReader {
        internal void Initialize(byte[] bits, int length) {
            data = bits;
            dataLength = length;
            bytePosition = 0;
            bitPosition = 0;
            bitCache = 0;
        }

        /// <summary>
        /// Moves the read position forward by count bits.
        /// </summary>
        internal void Skip(int count) {
            int position = bitPosition + count;
            bytePosition += position >> 3;
            bitPosition = position & 7;
        }

        internal void Advance(int count) {
            Skip(count);
        }

        /// <summary>
        /// Returns the next 32 bits, the first one in the most significant bit; bits past the end read as 0.
        /// </summary>
        internal uint PeekBits() {
            ulong value = 0;
            for (int i = 0; i < 5; i++) {
                int index = bytePosition + i;
                value = (value << 8) | (index < dataLength ? data[index] : (byte)0);
            }
            bitCache = (uint)(value >> (8 - bitPosition));
            return bitCache;
        }

        /// <summary>
        /// The bits of one row of a 1-bit image, the most significant bit of each byte first.
        /// </summary>
        internal static bool[] GetRowBits(byte[] pix, int stride, int row) {
            bool[] bits = new bool[stride * 8];
            int offset = stride * row;
            for (int i = 0; i < bits.Length; i++)
                bits[i] = (pix[offset + (i >> 3)] & byteBitMasks[i & 7]) != 0;
            return bits;
        }

        /// <summary>
        /// The bits of one column of a 1-bit image, top to bottom.
        /// </summary>
        internal static bool[] GetColumnBits(ImageInfo image, byte[] pix, int column) {
            bool[] bits = new bool[image.Height];
            int stride = image.GetStride();
            for (int y = 0; y < bits.Length; y++)
                bits[y] = (pix[y * stride + (column >> 3)] & byteBitMasks[column & 7]) != 0;
            return bits;
        }
    }

    /// <summary>
    /// Reads the 4-bit pixels of one row: ReadNext forward from the first pixel, ReadPrevious backward from the last.
    /// </summary>
    internal class LineReader {
        private byte[] data;
        private int rowOffset;
        private int position;

        internal LineReader(int width, byte[] data, int rowOffset, bool fromEnd) {
            this.data = data;
            this.rowOffset = rowOffset;
            this.position = fromEnd ? width - 1 : 0;
        }

        private byte Read(int pixel) {
            byte value = data[rowOffset + (pixel >> 1)];
            return (pixel & 1) == 0 ? (byte)(value >> 4) : (byte)(value & 15);
        }

        internal byte ReadNext() {
            return Read(position++);
        }

        internal byte ReadPrevious() {
            return Read(position--);
        }
    }

    internal partial class ColorHelper {
        /// <summary>
        /// Level of a colour component in steps of 16.
        /// </summary>
        internal static int GetComponentLevel(byte value) {
            return value >> 4;
        }

        /// <summary>
        /// The three high bits of a colour component.
        /// </summary>
        internal static int GetHighMask(byte value) {
            return value & 0xE0;
        }
    }
}
