/*
 * Implements the same encoder calls as a counting pass. Nothing is written to a stream; each
 * Huffman symbol is tallied per table, and every call appends bytes to symbolLog.
 */
namespace ColorConversion
{
    internal partial class HuffmanStatisticsEncoder : IEntropyEncoder
    {
        internal const int DcCategoryCount = 12;
        internal const int AcSymbolCount = 0x100;
        private const int BufferSize = 0x800;
        private const int BufferFlushThreshold = 0x7ff;
        private int[] symbolCounts;
        private int acTableOffset;
        private GrowableBuffer<byte> symbolLog = new GrowableBuffer<byte>(0x1f40);

        internal HuffmanStatisticsEncoder()
        {
            // Layout: four AC tables of 256 counters at indices 0–1023, then four DC tables of 12
            // counters from 0x400. DC table 2 with value 5 lands at 1024+24+5 = 1053.
            this.symbolCounts = new int[(4 * AcSymbolCount) + (4 * DcCategoryCount)];
        }

        public void SwitchToAc(int tableId)
        {
            // AC counts are added at this offset, which stays 0 until SwitchToAc is called.
            this.acTableOffset = tableId * 0x100;
            this.symbolLog.Append((byte) tableId);
        }

        public void EncodeDcHuffman(int value, int tableId)
        {
            this.symbolLog.Append((byte) tableId);
            this.symbolLog.Append((byte) value);
            this.symbolCounts[0x400 + ((tableId * 12) + value)]++;
        }

        public void EncodeAcHuffman(int value)
        {
            this.symbolLog.Append((byte) value);
            this.symbolCounts[this.acTableOffset + value]++;
        }

        public void EncodeAcHuffman0xF0()
        {
            this.symbolLog.Append(0xf0);
            this.symbolCounts[this.acTableOffset + 240]++;
        }

        public void EncodeAcHuffman0()
        {
            this.symbolLog.Append(0);
            this.symbolCounts[this.acTableOffset]++;
        }

        public void EncodeRaw(int value, int bitLength)
        {
            // Only the low 16 bits of value are logged, low byte first; bitLength is not recorded.
            this.symbolLog.Append((byte) value);
            this.symbolLog.Append((byte) (value >> 8));
        }

        public void FlushBuffer()
        {
        }
    }
}
