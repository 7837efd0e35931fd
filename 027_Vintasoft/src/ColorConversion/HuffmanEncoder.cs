/*
 * Writes Huffman-coded JPEG entropy data to a stream. Each Encode call looks up a code and length
 * and hands them to WriteBits, which packs bits into a 24-bit window. Completed bytes go into a
 * 2048-byte buffer with a zero stuffed after every 0xFF, and the buffer drains to the stream when
 * nearly full. SwitchToAc must select an AC table before any AC call, because those calls read
 * acCodes and acCodeLengths directly. FlushBuffer finishes the output, including the last partial
 * byte.
 */
namespace ColorConversion
{
    using System.IO;

    internal class HuffmanEncoder : IEntropyEncoder
    {
        private const int BufferSize = 0x800;
        private const int BufferFlushThreshold = 0x7ff;
        private byte[] buffer = new byte[0x800];
        private System.IO.Stream output;
        private HuffmanTable[] dcTables;
        private HuffmanTable[] acTables;
        private int[] acCodes;
        private int[] acCodeLengths;
        private int bitCount;
        private int bitBuffer;
        private int bufferPosition;

        internal HuffmanEncoder(System.IO.Stream output, HuffmanTableSet tables)
        {
            this.output = output;
            this.dcTables = new HuffmanTable[4];
            this.dcTables[0] = tables.GetDcTable0();
            this.dcTables[1] = tables.GetDcTable1();
            this.dcTables[2] = tables.GetDcTable2();
            this.dcTables[3] = tables.GetDcTable3();
            this.acTables = new HuffmanTable[4];
            this.acTables[0] = tables.GetAcTable0();
            this.acTables[1] = tables.GetAcTable1();
            this.acTables[2] = tables.GetAcTable2();
            this.acTables[3] = tables.GetAcTable3();
        }

        public void SwitchToAc(int tableId)
        {
            this.acCodes = this.acTables[tableId].GetCodes();
            this.acCodeLengths = this.acTables[tableId].GetCodeLengths();
        }

        public void EncodeDcHuffman(int value, int tableId)
        {
            HuffmanTable table = this.dcTables[tableId];
            this.WriteBits(table.GetCodes()[value], table.GetCodeLengths()[value]);
        }

        public void EncodeAcHuffman(int value)
        {
            this.WriteBits(this.acCodes[value], this.acCodeLengths[value]);
        }

        public void EncodeAcHuffman0xF0()
        {
            this.WriteBits(this.acCodes[240], this.acCodeLengths[240]);
        }

        public void EncodeAcHuffman0()
        {
            this.WriteBits(this.acCodes[0], this.acCodeLengths[0]);
        }

        public void EncodeRaw(int value, int bitLength)
        {
            this.WriteBits(value, bitLength);
        }

        public void FlushBuffer()
        {
            this.FlushOutput();
            int bits = this.bitBuffer;
            int remaining = this.bitCount;
            // Whole bytes still in the window get the same 0xFF stuffing as in WriteBits. A
            // trailing partial byte is written with its unused low bits as zeros and is not
            // stuffed.
            while (remaining >= 8)
            {
                int value = ((bits >> 0x10) & 0xff);
                this.output.WriteByte((byte) value);
                if (value == 0xff)
                {
                    this.output.WriteByte(0);
                }
                bits = bits << 8;
                remaining -= 8;
            }
            if (remaining > 0)
            {
                int lastValue = ((bits >> 0x10) & 0xff);
                this.output.WriteByte((byte) lastValue);
            }
        }

        private void WriteBits(int code, int length)
        {
            this.bitCount += length;
            // Bits fill the window from bit 23 downward, and bitCount is how many are occupied.
            // Writing code 0b101 with length 3 into an empty window sets bitCount to 3 and ORs in
            // 5 << 21, which is 0xA00000. The mask keeps only the low length bits of code.
            this.bitBuffer |= (code & ((1 << length) - 1)) << (0x18 - this.bitCount);
            while (this.bitCount >= 8)
            {
                // Flushing at 0x7ff, one below the buffer size, leaves room for a data byte plus
                // its stuffed zero.
                if (this.bufferPosition >= 0x7ff)
                {
                    this.FlushOutput();
                }
                // The emitted byte is bits 16–23 of the window; the window then shifts left by 8
                // so the next byte moves up.
                this.buffer[this.bufferPosition++] = (byte) (this.bitBuffer >> 0x10);
                if ((this.bitBuffer & 0xff0000) == 0xff0000)
                {
                    this.buffer[this.bufferPosition++] = 0;
                }
                this.bitBuffer = this.bitBuffer << 8;
                this.bitCount -= 8;
            }
        }

        private void FlushOutput()
        {
            this.output.Write(this.buffer, 0, this.bufferPosition);
            this.bufferPosition = 0;
        }
    }
}
