namespace ColorConversion
{
    using System.IO;

    internal partial class HuffmanStatisticsEncoder
    {
        private byte[] outputBuffer;
        private int outputPosition;
        private int bitBuffer;
        private int bitCount;

        /// <summary>
        /// Adds the counted symbols to the counts of each table: dcCounts[table] has the 12 DC
        /// categories, acCounts[table] the 256 AC symbols; a null entry skips that table.
        /// </summary>
        internal void AddSymbolCounts(int[][] dcCounts, int[][] acCounts)
        {
            for (int table = 0; table < 4; table++)
            {
                if (dcCounts[table] != null)
                    for (int i = 0; i < DcCategoryCount; i++)
                        dcCounts[table][i] += this.symbolCounts[0x400 + (table * DcCategoryCount) + i];
                if (acCounts[table] != null)
                    for (int i = 0; i < AcSymbolCount; i++)
                        acCounts[table][i] += this.symbolCounts[(table * AcSymbolCount) + i];
            }
        }

        /// <summary>
        /// Writes the logged symbols again with the codes and code lengths of the given tables
        /// (indexed by table id, then symbol), with the same 0xFF stuffing as HuffmanEncoder. Each
        /// block was logged as: DC table id, DC category, its extra bits; AC table id; the AC
        /// symbols with their extra bits, up to EOB or the 63rd coefficient (ITU-T T.81, F.1.2).
        /// </summary>
        internal void WriteEncodedSymbols(Stream output, int[][] dcCodes, int[][] dcLengths, int[][] acCodes, int[][] acLengths)
        {
            byte[] log = this.symbolLog.ToArray();
            int count = this.symbolLog.GetLength();
            this.outputBuffer = new byte[BufferSize];
            this.outputPosition = 0;
            this.bitBuffer = 0;
            this.bitCount = 0;
            int position = 0;
            while (position < count)
            {
                int dcTable = log[position++];
                int category = log[position++];
                this.WriteBits(output, dcCodes[dcTable][category], dcLengths[dcTable][category]);
                if (category > 0)
                {
                    this.WriteBits(output, log[position] | (log[position + 1] << 8), category);
                    position += 2;
                }
                int acTable = log[position++];
                int k = 1;
                while (k < 64)
                {
                    int symbol = log[position++];
                    this.WriteBits(output, acCodes[acTable][symbol], acLengths[acTable][symbol]);
                    if (symbol == 0)
                        break;
                    if (symbol == 0xf0)
                    {
                        k += 16;
                        continue;
                    }
                    this.WriteBits(output, log[position] | (log[position + 1] << 8), symbol & 0x0f);
                    position += 2;
                    k += (symbol >> 4) + 1;
                }
            }
            output.Write(this.outputBuffer, 0, this.outputPosition);
            if (this.bitCount > 0)
                output.WriteByte((byte)(this.bitBuffer >> 0x10));
        }

        private void WriteBits(Stream output, int code, int length)
        {
            this.bitCount += length;
            this.bitBuffer |= (code & ((1 << length) - 1)) << (0x18 - this.bitCount);
            while (this.bitCount >= 8)
            {
                if (this.outputPosition >= BufferFlushThreshold)
                {
                    output.Write(this.outputBuffer, 0, this.outputPosition);
                    this.outputPosition = 0;
                }
                this.outputBuffer[this.outputPosition++] = (byte)(this.bitBuffer >> 0x10);
                if ((this.bitBuffer & 0xff0000) == 0xff0000)
                    this.outputBuffer[this.outputPosition++] = 0;
                this.bitBuffer <<= 8;
                this.bitCount -= 8;
            }
        }
    }
}
