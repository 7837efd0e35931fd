using System.Collections.Generic;

namespace App.Resources
{
    /// <summary>
    /// A Huffman table of ITU-T T.88 (Annex B): lines of prefix length, range length and range low
    /// value, with the lower and upper range lines and an optional out-of-band line.
    /// </summary>
    internal sealed class HuffmanTable
    {
        private readonly List<HuffmanLine> lines = new List<HuffmanLine>();
        private HuffmanLine lowerRangeLine;
        private HuffmanLine upperRangeLine;
        private HuffmanLine outOfBandLine;
        private bool hasCodes;
        private Dictionary<long, HuffmanLine> linesByCode;
        private TableFlags flags;
        private int lowValue;
        private int highValue;

        /// <summary>
        /// The flags of a code table segment (ITU-T T.88): HTOOB in bit 0, HTPS - 1 in
        /// bits 1 to 3, HTRS - 1 in bits 4 to 6.
        /// </summary>
        internal sealed class TableFlags
        {
            private readonly byte value;

            internal TableFlags(byte value)
            {
                this.value = value;
            }

            internal bool HasOutOfBand() { return (value & 1) != 0; }
            /// <summary>
            /// Example: 0x3A gives no OOB line, 6 prefix bits and 4 range bits.
            /// </summary>
            internal uint GetPrefixBits() { return (uint)((value >> 1) & 7) + 1; }
            internal uint GetRangeBits() { return (uint)((value >> 4) & 7) + 1; }
        }

        internal TableFlags GetFlags() { return flags; }
        internal void SetFlags(TableFlags value) { flags = value; }
        internal int GetLowValue() { return lowValue; }
        internal void SetLowValue(int value) { lowValue = value; }
        internal int GetHighValue() { return highValue; }
        internal void SetHighValue(int value) { highValue = value; }
        internal List<HuffmanLine> GetLines() { return lines; }
        internal void SetLowerRangeLine(HuffmanLine value) { lowerRangeLine = value; }
        internal void SetUpperRangeLine(HuffmanLine value) { upperRangeLine = value; }
        internal void SetOutOfBandLine(HuffmanLine value) { outOfBandLine = value; }

        /// <summary>
        /// Decodes a value; returns 1 for the out-of-band value, else 0.
        /// </summary>
        internal int DecodeValue(ArithmeticDecoder reader, out int value)
        {
            // Codes are assigned once, on the first decode, so every line must be added before
            // then.
            if (!hasCodes)
                AssignCodes();
            uint code = 0;
            // No match within 32 bits means the data hold no code of this table.
            for (int length = 1; length <= 32; length++)
            {
                code = (code << 1) | reader.ReadBits(1);
                HuffmanLine line;
                // The key puts the code length above the code, so equal values of different
                // length, such as 0 and 00, stay apart.
                if (linesByCode.TryGetValue(((long)length << 32) | code, out line))
                {
                    if (line == outOfBandLine)
                    {
                        value = 0;
                        return 1;
                    }
                    int offset = (int)reader.ReadBits(line.GetRangeLength());
                    // The lower range line counts down from its range low, all others up. In table
                    // B6 the lower line starts at -2049, so an offset of 5 gives -2054.
                    value = line == lowerRangeLine ? line.GetIndex() - offset : line.GetIndex() + offset;
                    return 0;
                }
            }
            throw new Vintasoft.Imaging.Codecs.Jbig2DecoderException(LevelCode.Error);
        }

        /// <summary>
        /// Assigns the prefix codes from the prefix lengths (ITU-T T.88, B.3).
        /// </summary>
        private void AssignCodes()
        {
            // An empty table assigns no codes, and every decode of it ends in the exception.
            int maxLength = 0;
            foreach (HuffmanLine line in lines)
                maxLength = System.Math.Max(maxLength, line.GetCodeLength());
            int[] lengthCount = new int[maxLength + 1];
            foreach (HuffmanLine line in lines)
                lengthCount[line.GetCodeLength()]++;
            // Lines with prefix length 0 take no code, so their count must not shift the first
            // codes.
            lengthCount[0] = 0;
            linesByCode = new Dictionary<long, HuffmanLine>();
            uint firstCode = 0;
            for (int length = 1; length <= maxLength; length++)
            {
                // Canonical codes: each length starts after the last code of the shorter length,
                // doubled. Table B1 (lengths 1, 2, 3, 3) gets 0, 10, 110 and 111.
                firstCode = (firstCode + (uint)lengthCount[length - 1]) << 1;
                uint code = firstCode;
                // Within one length codes follow list order, so the order of lines is part of the
                // table; reordering them changes the decoded values.
                foreach (HuffmanLine line in lines)
                {
                    if (line.GetCodeLength() == length)
                    {
                        line.SetCode(code++);
                        linesByCode[((long)length << 32) | line.GetCode()] = line;
                    }
                }
            }
            hasCodes = true;
        }
    }

    /// <summary>
    /// The standard Huffman tables of ITU-T T.88, Annex B.
    /// </summary>
    internal static class ContextTables
    {
        // rows: prefix length, range length, range low; the lower range line has range low HTLOW - 1
        internal static HuffmanTable GetTableB1()
        {
            // The upper range line starts at 65808 = 272 + 2^16, right after the range of the last
            // row.
            return Create(new int[,] { { 1, 4, 0 }, { 2, 8, 16 }, { 3, 16, 272 } }, null, new int[] { 3, 32, 65808 }, 0);
        }

        internal static HuffmanTable GetTableB6()
        {
            // The lower range line starts at -2049, one below the first row's range low of -2048,
            // and counts downwards.
            return Create(new int[,] { { 5, 10, -2048 }, { 4, 9, -1024 }, { 4, 8, -512 }, { 4, 7, -256 }, { 5, 6, -128 },
                { 5, 5, -64 }, { 4, 5, -32 }, { 2, 7, 0 }, { 3, 7, 128 }, { 3, 8, 256 }, { 4, 9, 512 }, { 4, 10, 1024 } },
                new int[] { 6, 32, -2049 }, new int[] { 6, 32, 2048 }, 0);
        }

        internal static HuffmanTable GetTableB2()
        {
            return Create(new int[,] { { 1, 0, 0 }, { 2, 0, 1 }, { 3, 0, 2 }, { 4, 3, 3 }, { 5, 6, 11 } },
                null, new int[] { 6, 32, 75 }, 6);
        }

        internal static HuffmanTable GetTableB3()
        {
            return Create(new int[,] { { 8, 8, -256 }, { 1, 0, 0 }, { 2, 0, 1 }, { 3, 0, 2 }, { 4, 3, 3 }, { 5, 6, 11 } },
                new int[] { 8, 32, -257 }, new int[] { 7, 32, 75 }, 6);
        }

        internal static HuffmanTable GetTableB4()
        {
            return Create(new int[,] { { 1, 0, 1 }, { 2, 0, 2 }, { 3, 0, 3 }, { 4, 3, 4 }, { 5, 6, 12 } },
                null, new int[] { 5, 32, 76 }, 0);
        }

        internal static HuffmanTable GetTableB5()
        {
            return Create(new int[,] { { 7, 8, -255 }, { 1, 0, 1 }, { 2, 0, 2 }, { 3, 0, 3 }, { 4, 3, 4 }, { 5, 6, 12 } },
                new int[] { 7, 32, -256 }, new int[] { 6, 32, 76 }, 0);
        }

        internal static HuffmanTable GetTableB7()
        {
            return Create(new int[,] { { 4, 9, -1024 }, { 3, 8, -512 }, { 4, 7, -256 }, { 5, 6, -128 }, { 5, 5, -64 },
                { 4, 5, -32 }, { 4, 5, 0 }, { 5, 5, 32 }, { 5, 6, 64 }, { 4, 7, 128 }, { 3, 8, 256 }, { 3, 9, 512 },
                { 4, 10, 1024 } },
                new int[] { 5, 32, -1025 }, new int[] { 5, 32, 2048 }, 0);
        }

        internal static HuffmanTable GetTableB8()
        {
            return Create(new int[,] { { 8, 3, -15 }, { 9, 1, -7 }, { 8, 1, -5 }, { 9, 0, -3 }, { 7, 0, -2 }, { 4, 0, -1 },
                { 2, 1, 0 }, { 5, 0, 2 }, { 6, 0, 3 }, { 3, 4, 4 }, { 6, 1, 20 }, { 4, 4, 22 }, { 4, 5, 38 }, { 5, 6, 70 },
                { 5, 7, 134 }, { 6, 7, 262 }, { 7, 8, 390 }, { 6, 10, 646 } },
                new int[] { 9, 32, -16 }, new int[] { 9, 32, 1670 }, 2);
        }

        internal static HuffmanTable GetTableB9()
        {
            return Create(new int[,] { { 8, 4, -31 }, { 9, 2, -15 }, { 8, 2, -11 }, { 9, 1, -7 }, { 7, 1, -5 }, { 4, 1, -3 },
                { 3, 1, -1 }, { 3, 1, 1 }, { 5, 1, 3 }, { 6, 1, 5 }, { 3, 5, 7 }, { 6, 2, 39 }, { 4, 5, 43 }, { 4, 6, 75 },
                { 5, 7, 139 }, { 5, 8, 267 }, { 6, 8, 523 }, { 7, 9, 779 }, { 6, 11, 1291 } },
                new int[] { 9, 32, -32 }, new int[] { 9, 32, 3339 }, 2);
        }

        internal static HuffmanTable GetTableB10()
        {
            return Create(new int[,] { { 7, 4, -21 }, { 8, 0, -5 }, { 7, 0, -4 }, { 5, 0, -3 }, { 2, 2, -2 }, { 5, 0, 2 },
                { 6, 0, 3 }, { 7, 0, 4 }, { 8, 0, 5 }, { 2, 6, 6 }, { 5, 5, 70 }, { 6, 5, 102 }, { 6, 6, 134 }, { 6, 7, 198 },
                { 6, 8, 326 }, { 6, 9, 582 }, { 6, 10, 1094 }, { 7, 11, 2118 } },
                new int[] { 8, 32, -22 }, new int[] { 8, 32, 4166 }, 2);
        }

        internal static HuffmanTable GetTableB11()
        {
            return Create(new int[,] { { 1, 0, 1 }, { 2, 1, 2 }, { 4, 0, 4 }, { 4, 1, 5 }, { 5, 1, 7 }, { 5, 2, 9 },
                { 6, 2, 13 }, { 7, 2, 17 }, { 7, 3, 21 }, { 7, 4, 29 }, { 7, 5, 45 }, { 7, 6, 77 } },
                null, new int[] { 7, 32, 141 }, 0);
        }

        internal static HuffmanTable GetTableB12()
        {
            return Create(new int[,] { { 1, 0, 1 }, { 2, 0, 2 }, { 3, 1, 3 }, { 5, 0, 5 }, { 5, 1, 6 }, { 6, 1, 8 },
                { 7, 0, 10 }, { 7, 1, 11 }, { 7, 2, 13 }, { 7, 3, 17 }, { 7, 4, 25 }, { 8, 5, 41 } },
                null, new int[] { 8, 32, 73 }, 0);
        }

        internal static HuffmanTable GetTableB13()
        {
            return Create(new int[,] { { 1, 0, 1 }, { 3, 0, 2 }, { 4, 0, 3 }, { 5, 0, 4 }, { 4, 1, 5 }, { 3, 3, 7 },
                { 6, 1, 15 }, { 6, 2, 17 }, { 6, 3, 21 }, { 6, 4, 29 }, { 6, 5, 45 }, { 7, 6, 77 } },
                null, new int[] { 7, 32, 141 }, 0);
        }

        internal static HuffmanTable GetTableB14()
        {
            return Create(new int[,] { { 3, 0, -2 }, { 3, 0, -1 }, { 1, 0, 0 }, { 3, 0, 1 }, { 3, 0, 2 } }, null, null, 0);
        }

        internal static HuffmanTable GetTableB15()
        {
            return Create(new int[,] { { 7, 4, -24 }, { 6, 2, -8 }, { 5, 1, -4 }, { 4, 0, -2 }, { 3, 0, -1 }, { 1, 0, 0 },
                { 3, 0, 1 }, { 4, 0, 2 }, { 5, 1, 3 }, { 6, 2, 5 }, { 7, 4, 9 } },
                new int[] { 7, 32, -25 }, new int[] { 7, 32, 25 }, 0);
        }

        /// <summary>
        /// Lines go in the order rows, lower range line, upper range line, OOB line; code
        /// assignment depends on this order.
        /// </summary>
        private static HuffmanTable Create(int[,] rows, int[] lower, int[] upper, int outOfBandLength)
        {
            HuffmanTable table = new HuffmanTable();
            for (int i = 0; i < rows.GetLength(0); i++)
                table.GetLines().Add(new HuffmanLine(rows[i, 2], (byte)rows[i, 0], (byte)rows[i, 1], 0));
            // A null array leaves the table without that range line, as in B1 or B14.
            if (lower != null)
            {
                HuffmanLine line = new HuffmanLine(lower[2], (byte)lower[0], (byte)lower[1], 0);
                table.GetLines().Add(line);
                table.SetLowerRangeLine(line);
            }
            if (upper != null)
            {
                HuffmanLine upperLine = new HuffmanLine(upper[2], (byte)upper[0], (byte)upper[1], 0);
                table.GetLines().Add(upperLine);
                table.SetUpperRangeLine(upperLine);
            }
            // An OOB length of 0 means no OOB line; the OOB line has range length 0.
            if (outOfBandLength > 0)
            {
                HuffmanLine line = new HuffmanLine(0, (byte)outOfBandLength, 0, 0);
                table.GetLines().Add(line);
                table.SetOutOfBandLine(line);
            }
            return table;
        }
    }

    /// <summary>
    /// The arithmetic integer decoding procedures of ITU-T T.88 (Annex A.2 and A.3).
    /// </summary>
    internal static class HuffmanDecoder
    {
        /// <summary>
        /// Decodes an integer (IAx) with the 512 contexts of the specified array; returns 1 for OOB.
        /// </summary>
        internal static int DecodeInteger(byte[] contexts, DataSource source, out int value)
        {
            // PREV starts at 1 and every decoded bit updates it, so sign, prefix and value bits
            // each select their own context.
            int prev = 1;
            int sign = DecodeBit(contexts, source, ref prev);
            int magnitude;
            // After the sign, the prefix 0, 10, 110, 1110, 11110 or 11111 picks 2, 4, 6, 8, 12 or
            // 32 value bits added to 0, 4, 20, 84, 340 or 4436. Example: sign 1, prefix 110, bits
            // 000101 give -(20 + 5) = -25.
            if (DecodeBit(contexts, source, ref prev) == 0)
                magnitude = DecodeBits(contexts, source, ref prev, 2);
            else if (DecodeBit(contexts, source, ref prev) == 0)
                magnitude = DecodeBits(contexts, source, ref prev, 4) + 4;
            else if (DecodeBit(contexts, source, ref prev) == 0)
                magnitude = DecodeBits(contexts, source, ref prev, 6) + 20;
            else if (DecodeBit(contexts, source, ref prev) == 0)
                magnitude = DecodeBits(contexts, source, ref prev, 8) + 84;
            else if (DecodeBit(contexts, source, ref prev) == 0)
                magnitude = DecodeBits(contexts, source, ref prev, 12) + 340;
            else
                magnitude = DecodeBits(contexts, source, ref prev, 32) + 4436;
            // Negative zero is the out-of-band value; value is then 0.
            if (sign == 1 && magnitude == 0)
            {
                value = 0;
                return 1;
            }
            value = sign == 1 ? -magnitude : magnitude;
            return 0;
        }

        /// <summary>
        /// Decodes a symbol ID (IAID) of the specified length in bits.
        /// </summary>
        internal static int DecodeSymbolId(byte[] contexts, DataSource source, int codeLength, out int value)
        {
            int prev = 1;
            for (int i = 0; i < codeLength; i++)
                prev = (prev << 1) | source.DecodeBit(contexts, prev);
            // The leading 1 of PREV marks the length and is subtracted here. Example: length 3,
            // bits 101 end with PREV 1101 = 13, value 13 - 8 = 5.
            value = prev - (1 << codeLength);
            return 0;
        }

        private static int DecodeBits(byte[] contexts, DataSource source, ref int prev, int count)
        {
            int value = 0;
            for (int i = 0; i < count; i++)
                value = (value << 1) | DecodeBit(contexts, source, ref prev);
            return value;
        }

        private static int DecodeBit(byte[] contexts, DataSource source, ref int prev)
        {
            int bit = source.DecodeBit(contexts, prev);
            prev = IntegerEncoder.NextContext(prev, bit);
            return bit;
        }
    }

    /// <summary>
    /// The arithmetic integer encoding procedures, the inverse of ITU-T T.88 Annex A.2 and A.3.
    /// </summary>
    internal static class IntegerEncoder
    {
        /// <summary>
        /// Each low is the previous low plus 2 to the previous bit count: 4 = 0 + 4, 20 = 4 + 16,
        /// 84 = 20 + 64. These must match the decoder's constants.
        /// </summary>
        private static readonly int[] RangeBits = new int[] { 2, 4, 6, 8, 12, 32 };
        private static readonly int[] RangeLow = new int[] { 0, 4, 20, 84, 340, 4436 };

        /// <summary>
        /// Encodes an integer (IAx) in the contexts of the specified array.
        /// </summary>
        internal static void Encode(byte[] contexts, ArithmeticEncoder encoder, int value)
        {
            int magnitude = value < 0 ? -value : value;
            int range = 0;
            // Picks the highest range whose low the magnitude reaches; a magnitude of 25 gives
            // range 2 and offset 5.
            while (range < 5 && magnitude >= RangeLow[range + 1])
                range++;
            Encode(contexts, encoder, value < 0 ? 1 : 0, range, magnitude - RangeLow[range]);
        }

        /// <summary>
        /// Encodes the out-of-band value (OOB).
        /// </summary>
        internal static void Encode(byte[] contexts, ArithmeticEncoder encoder)
        {
            // OOB is negative zero: sign 1, range 0, offset 0.
            Encode(contexts, encoder, 1, 0, 0);
        }

        /// <summary>
        /// Encodes a symbol ID (IAID) of the specified length in bits.
        /// </summary>
        internal static void Encode(byte[] contexts, ArithmeticEncoder encoder, int codeLength, int value)
        {
            int prev = 1;
            // Bits go most significant first, and PREV grows without the 9-bit wrap of
            // NextContext, mirroring DecodeSymbolId.
            for (int i = codeLength - 1; i >= 0; i--)
            {
                int bit = (value >> i) & 1;
                encoder.Encode(contexts, prev, bit);
                prev = (prev << 1) | bit;
            }
        }

        internal static int NextContext(int prev, int bit)
        {
            // Below 256 PREV just gathers bits; from then on it keeps the last eight bits with bit
            // 8 set, staying in 256..511. Example: 300 and bit 1 give 601 & 511 = 89, then 89 |
            // 256 = 345.
            if (prev < 256)
                return (prev << 1) | bit;
            return (((prev << 1) | bit) & 511) | 256;
        }

        private static void Encode(byte[] contexts, ArithmeticEncoder encoder, int sign, int range, int offset)
        {
            int prev = 1;
            prev = EncodeBit(contexts, encoder, prev, sign);
            for (int i = 0; i < range; i++)
                prev = EncodeBit(contexts, encoder, prev, 1);
            // The last range, 11111, has no terminating 0.
            if (range < 5)
                prev = EncodeBit(contexts, encoder, prev, 0);
            // The shift is unsigned so that bit 31 of the 32-bit range comes out without sign
            // extension.
            for (int i = RangeBits[range] - 1; i >= 0; i--)
                prev = EncodeBit(contexts, encoder, prev, (int)(((uint)offset >> i) & 1));
        }

        private static int EncodeBit(byte[] contexts, ArithmeticEncoder encoder, int prev, int bit)
        {
            encoder.Encode(contexts, prev, bit);
            return NextContext(prev, bit);
        }
    }
}
