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

        internal List<HuffmanLine> GetLines() { return lines; }
        internal void SetLowerRangeLine(HuffmanLine value) { lowerRangeLine = value; }
        internal void SetUpperRangeLine(HuffmanLine value) { upperRangeLine = value; }
        internal void SetOutOfBandLine(HuffmanLine value) { outOfBandLine = value; }

        /// <summary>
        /// Decodes a value; returns 1 for the out-of-band value, else 0.
        /// </summary>
        internal int DecodeValue(ArithmeticDecoder reader, out int value)
        {
            if (!hasCodes)
                AssignCodes();
            uint code = 0;
            for (int length = 1; length <= 32; length++)
            {
                code = (code << 1) | reader.ReadBits(1);
                foreach (HuffmanLine line in lines)
                {
                    if (line.GetCodeLength() != length || line.GetCode() != code)
                        continue;
                    if (line == outOfBandLine)
                    {
                        value = 0;
                        return 1;
                    }
                    int offset = (int)reader.ReadBits(line.GetRangeLength());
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
            int maxLength = 0;
            foreach (HuffmanLine line in lines)
                maxLength = System.Math.Max(maxLength, line.GetCodeLength());
            int[] lengthCount = new int[maxLength + 1];
            foreach (HuffmanLine line in lines)
                lengthCount[line.GetCodeLength()]++;
            lengthCount[0] = 0;
            uint firstCode = 0;
            for (int length = 1; length <= maxLength; length++)
            {
                firstCode = (firstCode + (uint)lengthCount[length - 1]) << 1;
                uint code = firstCode;
                foreach (HuffmanLine line in lines)
                {
                    if (line.GetCodeLength() == length)
                        line.SetCode(code++);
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
            return Create(new int[,] { { 1, 4, 0 }, { 2, 8, 16 }, { 3, 16, 272 } }, null, new int[] { 3, 32, 65808 }, 0);
        }

        internal static HuffmanTable GetTableB6()
        {
            return Create(new int[,] { { 5, 10, -2048 }, { 4, 9, -1024 }, { 4, 8, -512 }, { 4, 7, -256 }, { 5, 6, -128 },
                { 5, 5, -64 }, { 4, 5, -32 }, { 2, 7, 0 }, { 3, 7, 128 }, { 3, 8, 256 }, { 4, 9, 512 }, { 4, 10, 1024 } },
                new int[] { 6, 32, -2049 }, new int[] { 6, 32, 2048 }, 0);
        }

        /// <summary>
        /// Table B.8 is not written: its lines are given nowhere in the code.
        /// </summary>
        internal static HuffmanTable GetTableB8()
        {
            return new HuffmanTable();
        }

        internal static HuffmanTable GetTableB11()
        {
            return Create(new int[,] { { 1, 0, 1 }, { 2, 1, 2 }, { 4, 0, 4 }, { 4, 1, 5 }, { 5, 1, 7 }, { 5, 2, 9 },
                { 6, 2, 13 }, { 7, 2, 17 }, { 7, 3, 21 }, { 7, 4, 29 }, { 7, 5, 45 }, { 7, 6, 77 } },
                null, new int[] { 7, 32, 141 }, 0);
        }

        internal static HuffmanTable GetTableB15()
        {
            return Create(new int[,] { { 7, 4, -24 }, { 6, 2, -8 }, { 5, 1, -4 }, { 4, 0, -2 }, { 3, 0, -1 }, { 1, 0, 0 },
                { 3, 0, 1 }, { 4, 0, 2 }, { 5, 1, 3 }, { 6, 2, 5 }, { 7, 4, 9 } },
                new int[] { 7, 32, -25 }, new int[] { 7, 32, 25 }, 0);
        }

        private static HuffmanTable Create(int[,] rows, int[] lower, int[] upper, int outOfBandLength)
        {
            HuffmanTable table = new HuffmanTable();
            for (int i = 0; i < rows.GetLength(0); i++)
                table.GetLines().Add(new HuffmanLine(rows[i, 2], (byte)rows[i, 0], (byte)rows[i, 1], 0));
            if (lower != null)
            {
                HuffmanLine line = new HuffmanLine(lower[2], (byte)lower[0], (byte)lower[1], 0);
                table.GetLines().Add(line);
                table.SetLowerRangeLine(line);
            }
            HuffmanLine upperLine = new HuffmanLine(upper[2], (byte)upper[0], (byte)upper[1], 0);
            table.GetLines().Add(upperLine);
            table.SetUpperRangeLine(upperLine);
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
            int prev = 1;
            int sign = DecodeBit(contexts, source, ref prev);
            int magnitude;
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
        private static readonly int[] RangeBits = new int[] { 2, 4, 6, 8, 12, 32 };
        private static readonly int[] RangeLow = new int[] { 0, 4, 20, 84, 340, 4436 };

        /// <summary>
        /// Encodes an integer (IAx) in the contexts of the specified array.
        /// </summary>
        internal static void Encode(byte[] contexts, ArithmeticEncoder encoder, int value)
        {
            int magnitude = value < 0 ? -value : value;
            int range = 0;
            while (range < 5 && magnitude >= RangeLow[range + 1])
                range++;
            Encode(contexts, encoder, value < 0 ? 1 : 0, range, magnitude - RangeLow[range]);
        }

        /// <summary>
        /// Encodes the out-of-band value (OOB).
        /// </summary>
        internal static void Encode(byte[] contexts, ArithmeticEncoder encoder)
        {
            Encode(contexts, encoder, 1, 0, 0);
        }

        /// <summary>
        /// Encodes a symbol ID (IAID) of the specified length in bits.
        /// </summary>
        internal static void Encode(byte[] contexts, ArithmeticEncoder encoder, int codeLength, int value)
        {
            int prev = 1;
            for (int i = codeLength - 1; i >= 0; i--)
            {
                int bit = (value >> i) & 1;
                encoder.Encode(contexts, prev, bit);
                prev = (prev << 1) | bit;
            }
        }

        internal static int NextContext(int prev, int bit)
        {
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
            if (range < 5)
                prev = EncodeBit(contexts, encoder, prev, 0);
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
