using System;
using System.Collections.Generic;
using System.IO;

namespace App.Text
{
    /// <summary>
    /// The CCITTFaxDecode filter of PDF (PDF 32000-1, 7.4.6): decodes ITU-T T.4 (one- and
    /// two-dimensional) and T.6 (Group 4) data and encodes Group 4 (T.6) data.
    /// Lines are handled as lists of changing elements (positions where the colour changes;
    /// the colour left of the line is white).
    /// </summary>
    internal static class CcittFaxCodec
    {

        #region Code tables (ITU-T T.4, tables 2, 3 and 4)

        static readonly string[] WhiteTerminatingCodes = {
            "00110101", "000111", "0111", "1000", "1011", "1100", "1110", "1111",
            "10011", "10100", "00111", "01000", "001000", "000011", "110100", "110101",
            "101010", "101011", "0100111", "0001100", "0001000", "0010111", "0000011", "0000100",
            "0101000", "0101011", "0010011", "0100100", "0011000", "00000010", "00000011", "00011010",
            "00011011", "00010010", "00010011", "00010100", "00010101", "00010110", "00010111", "00101000",
            "00101001", "00101010", "00101011", "00101100", "00101101", "00000100", "00000101", "00001010",
            "00001011", "01010010", "01010011", "01010100", "01010101", "00100100", "00100101", "01011000",
            "01011001", "01011010", "01011011", "01001010", "01001011", "00110010", "00110011", "00110100" };

        static readonly string[] WhiteMakeupCodes = {
            "11011", "10010", "010111", "0110111", "00110110", "00110111", "01100100", "01100101",
            "01101000", "01100111", "011001100", "011001101", "011010010", "011010011", "011010100", "011010101",
            "011010110", "011010111", "011011000", "011011001", "011011010", "011011011", "010011000", "010011001",
            "010011010", "011000", "010011011" };

        static readonly string[] BlackTerminatingCodes = {
            "0000110111", "010", "11", "10", "011", "0011", "0010", "00011",
            "000101", "000100", "0000100", "0000101", "0000111", "00000100", "00000111", "000011000",
            "0000010111", "0000011000", "0000001000", "00001100111", "00001101000", "00001101100", "00000110111", "00000101000",
            "00000010111", "00000011000", "000011001010", "000011001011", "000011001100", "000011001101", "000001101000", "000001101001",
            "000001101010", "000001101011", "000011010010", "000011010011", "000011010100", "000011010101", "000011010110", "000011010111",
            "000001101100", "000001101101", "000011011010", "000011011011", "000001010100", "000001010101", "000001010110", "000001010111",
            "000001100100", "000001100101", "000001010010", "000001010011", "000000100100", "000000110111", "000000111000", "000000100111",
            "000000101000", "000001011000", "000001011001", "000000101011", "000000101100", "000001011010", "000001100110", "000001100111" };

        static readonly string[] BlackMakeupCodes = {
            "0000001111", "000011001000", "000011001001", "000001011011", "000000110011", "000000110100", "000000110101", "0000001101100",
            "0000001101101", "0000001001010", "0000001001011", "0000001001100", "0000001001101", "0000001110010", "0000001110011", "0000001110100",
            "0000001110101", "0000001110110", "0000001110111", "0000001010010", "0000001010011", "0000001010100", "0000001010101", "0000001011010",
            "0000001011011", "0000001100100", "0000001100101" };

        /// <summary>
        /// Makeup codes of both colours for 1792..2560.
        /// </summary>
        static readonly string[] ExtendedMakeupCodes = {
            "00000001000", "00000001100", "00000001101", "000000010010", "000000010011", "000000010100", "000000010101",
            "000000010110", "000000010111", "000000011100", "000000011101", "000000011110", "000000011111" };

        const string EolCode = "000000000001";
        const string PassCode = "0001";
        const string HorizontalCode = "001";
        /// <summary>
        /// Vertical mode codes for a1 - b1 = -3..3.
        /// </summary>
        static readonly string[] VerticalCodes = { "0000010", "000010", "010", "1", "011", "000011", "0000011" };

        /// <summary>
        /// Run lengths by code: key = (code length &lt;&lt; 16) | code.
        /// </summary>
        static readonly Dictionary<int, int>[] RunLengths = new Dictionary<int, int>[2];
        static readonly Dictionary<int, int> ModeCodes = new Dictionary<int, int>();

        // modes as ModeCodes values: 0..6 vertical (a1 - b1 + 3), 7 pass, 8 horizontal, 9 EOL
        const int ModePass = 7;
        const int ModeHorizontal = 8;
        const int ModeEol = 9;

        static CcittFaxCodec()
        {
            for (int color = 0; color < 2; color++)
            {
                Dictionary<int, int> table = new Dictionary<int, int>();
                string[] terminating = color == 0 ? WhiteTerminatingCodes : BlackTerminatingCodes;
                string[] makeup = color == 0 ? WhiteMakeupCodes : BlackMakeupCodes;
                for (int i = 0; i < terminating.Length; i++)
                    table.Add(Key(terminating[i]), i);
                for (int i = 0; i < makeup.Length; i++)
                    table.Add(Key(makeup[i]), (i + 1) * 64);
                for (int i = 0; i < ExtendedMakeupCodes.Length; i++)
                    table.Add(Key(ExtendedMakeupCodes[i]), 1792 + i * 64);
                RunLengths[color] = table;
            }
            for (int i = 0; i < VerticalCodes.Length; i++)
                ModeCodes.Add(Key(VerticalCodes[i]), i);
            ModeCodes.Add(Key(PassCode), ModePass);
            ModeCodes.Add(Key(HorizontalCode), ModeHorizontal);
            ModeCodes.Add(Key(EolCode), ModeEol);
        }

        static int Key(string code)
        {
            return (code.Length << 16) | Convert.ToInt32(code, 2);
        }

        #endregion



        #region Decoding

        /// <summary>
        /// Decodes CCITT fax data to 1-bit rows (each row starts at a byte boundary).
        /// </summary>
        /// <param name="data">The encoded data.</param>
        /// <param name="k">K of the filter: &lt; 0 - Group 4, 0 - one-dimensional, &gt; 0 - mixed.</param>
        /// <param name="columns">Width of the image.</param>
        /// <param name="rows">Height of the image; 0 - unknown (decoded until the data ends).</param>
        /// <param name="blackIs1">true - black pixels are 1 bits, false - 0 bits.</param>
        /// <param name="encodedByteAlign">true - each line (or, for K &gt; 0, each EOL) begins at a byte boundary.</param>
        internal static byte[] Decode(byte[] data, int k, int columns, int rows, bool blackIs1, bool encodedByteAlign)
        {
            if (columns <= 0)
                throw new ArgumentOutOfRangeException("columns");
            BitReader reader = new BitReader(data);
            int rowLength = (columns + 7) / 8;
            MemoryStream result = new MemoryStream();
            int[] reference = new int[] { columns, columns };
            int referenceCount = 0;
            List<int> line = new List<int>();
            int row = 0;
            while (rows <= 0 || row < rows)
            {
                if (encodedByteAlign && k < 0)
                    reader.AlignToByte();
                bool twoDimensional = k < 0;
                if (k >= 0)
                {
                    // EOL codes (with fill bits) may precede the line
                    if (!SkipEols(reader, encodedByteAlign) && encodedByteAlign)
                        reader.AlignToByte();
                    if (reader.IsEnd)
                        break;
                    if (k > 0)
                        twoDimensional = reader.ReadBit() == 0;
                }
                line.Clear();
                bool ok;
                if (twoDimensional)
                    ok = DecodeTwoDimensionalLine(reader, reference, referenceCount, columns, line);
                else
                    ok = DecodeOneDimensionalLine(reader, columns, line);
                if (!ok)
                    break;

                byte[] rowData = new byte[rowLength];
                FillRow(rowData, line, columns, blackIs1);
                result.Write(rowData, 0, rowLength);
                row++;

                referenceCount = line.Count;
                reference = new int[line.Count + 2];
                line.CopyTo(reference);
                reference[line.Count] = columns;
                reference[line.Count + 1] = columns;
                if (reader.IsEnd)
                    break;
            }
            if (rows > 0 && row < rows)
            {
                // missing lines are white
                byte[] rowData = new byte[rowLength];
                FillRow(rowData, new List<int>(), columns, blackIs1);
                for (; row < rows; row++)
                    result.Write(rowData, 0, rowLength);
            }
            return result.ToArray();
        }

        /// <summary>
        /// Skips EOL codes; returns true if an EOL was found.
        /// </summary>
        static bool SkipEols(BitReader reader, bool encodedByteAlign)
        {
            bool found = false;
            while (!reader.IsEnd)
            {
                int position = reader.Position;
                // EOL: at least 11 zero bits followed by a 1 bit
                int zeros = 0;
                while (!reader.IsEnd && reader.PeekBit() == 0)
                {
                    reader.ReadBit();
                    zeros++;
                }
                if (zeros >= 11 && !reader.IsEnd)
                {
                    reader.ReadBit();
                    found = true;
                    continue;
                }
                reader.Position = position;
                break;
            }
            return found;
        }

        static bool DecodeOneDimensionalLine(BitReader reader, int columns, List<int> line)
        {
            int a0 = 0;
            int color = 0;
            while (a0 < columns)
            {
                int run = ReadRun(reader, color);
                if (run < 0)
                    return false;
                a0 = Math.Min(columns, a0 + run);
                line.Add(a0);
                color ^= 1;
            }
            return true;
        }

        static bool DecodeTwoDimensionalLine(BitReader reader, int[] reference, int referenceCount, int columns, List<int> line)
        {
            int a0 = -1;
            int color = 0;
            while (a0 < columns)
            {
                int mode = ReadCode(reader, ModeCodes, 12);
                if (mode < 0 || mode == ModeEol)
                    return false;
                int b1Index = FindB1(reference, a0, color);
                int b1 = reference[b1Index];
                int b2 = reference[Math.Min(b1Index + 1, reference.Length - 1)];
                if (mode == ModePass)
                {
                    a0 = b2;
                }
                else if (mode == ModeHorizontal)
                {
                    int start = Math.Max(a0, 0);
                    int run1 = ReadRun(reader, color);
                    int run2 = ReadRun(reader, color ^ 1);
                    if (run1 < 0 || run2 < 0)
                        return false;
                    int a1 = Math.Min(columns, start + run1);
                    int a2 = Math.Min(columns, a1 + run2);
                    line.Add(a1);
                    line.Add(a2);
                    a0 = a2;
                }
                else
                {
                    int a1 = b1 + mode - 3;
                    if (a1 < 0 || a1 > columns)
                        return false;
                    line.Add(a1);
                    a0 = a1;
                    color ^= 1;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns the index of b1: the first changing element of the reference line right of
        /// a0 whose colour is the opposite of <i>color</i>.
        /// </summary>
        static int FindB1(int[] reference, int a0, int color)
        {
            int i = 0;
            while (i < reference.Length - 2 && reference[i] <= a0)
                i++;
            // changes at even indices turn the line black, at odd indices white
            if ((i & 1) != color && i < reference.Length - 2)
                i++;
            return i;
        }

        /// <summary>
        /// Reads a run length (makeup codes and a terminating code).
        /// </summary>
        static int ReadRun(BitReader reader, int color)
        {
            int total = 0;
            while (true)
            {
                int run = ReadCode(reader, RunLengths[color], 13);
                if (run < 0)
                    return -1;
                total += run;
                if (run < 64)
                    return total;
            }
        }

        static int ReadCode(BitReader reader, Dictionary<int, int> table, int maxLength)
        {
            int code = 0;
            for (int length = 1; length <= maxLength; length++)
            {
                if (reader.IsEnd)
                    return -1;
                code = (code << 1) | reader.ReadBit();
                int value;
                if (table.TryGetValue((length << 16) | code, out value))
                    return value;
            }
            return -1;
        }

        /// <summary>
        /// Writes the pixels of a line given by its changing elements.
        /// </summary>
        static void FillRow(byte[] row, List<int> line, int columns, bool blackIs1)
        {
            // white everywhere first
            byte white = blackIs1 ? (byte)0 : (byte)0xFF;
            for (int i = 0; i < row.Length; i++)
                row[i] = white;
            int start = 0;
            for (int i = 0; i < line.Count; i++)
            {
                int end = Math.Min(line[i], columns);
                // runs between an even and the next odd change are black
                if ((i & 1) == 1)
                {
                    for (int x = start; x < end; x++)
                    {
                        if (blackIs1)
                            row[x >> 3] |= (byte)(0x80 >> (x & 7));
                        else
                            row[x >> 3] &= (byte)~(0x80 >> (x & 7));
                    }
                }
                start = end;
            }
            if ((line.Count & 1) == 1)
            {
                for (int x = start; x < columns; x++)
                {
                    if (blackIs1)
                        row[x >> 3] |= (byte)(0x80 >> (x & 7));
                    else
                        row[x >> 3] &= (byte)~(0x80 >> (x & 7));
                }
            }
        }

        #endregion



        #region Encoding

        /// <summary>
        /// Encodes 1-bit rows (each row starts at a byte boundary) as Group 4 (T.6) data, ended
        /// by EOFB.
        /// </summary>
        /// <param name="rows">The rows.</param>
        /// <param name="columns">Width of the image.</param>
        /// <param name="height">Height of the image.</param>
        /// <param name="blackBit">The bit value (0 or 1) of black pixels in <i>rows</i>.</param>
        internal static byte[] EncodeGroup4(byte[] rows, int columns, int height, int blackBit)
        {
            int rowLength = (columns + 7) / 8;
            BitWriter writer = new BitWriter();
            int[] reference = new int[] { columns, columns };
            for (int y = 0; y < height; y++)
            {
                int[] line = GetChangingElements(rows, y * rowLength, columns, blackBit);
                int a0 = -1;
                int color = 0;
                while (a0 < columns)
                {
                    int a1Index = 0;
                    while (line[a1Index] <= a0 && a1Index < line.Length - 2)
                        a1Index++;
                    int a1 = line[a1Index];
                    int b1Index = FindB1(reference, a0, color);
                    int b1 = reference[b1Index];
                    int b2 = reference[Math.Min(b1Index + 1, reference.Length - 1)];
                    if (b2 < a1)
                    {
                        writer.Write(PassCode);
                        a0 = b2;
                    }
                    else if (Math.Abs(a1 - b1) <= 3)
                    {
                        writer.Write(VerticalCodes[a1 - b1 + 3]);
                        a0 = a1;
                        color ^= 1;
                    }
                    else
                    {
                        int a2 = line[Math.Min(a1Index + 1, line.Length - 1)];
                        writer.Write(HorizontalCode);
                        WriteRun(writer, a1 - Math.Max(a0, 0), color);
                        WriteRun(writer, a2 - a1, color ^ 1);
                        a0 = a2;
                    }
                }
                reference = line;
            }
            // EOFB
            writer.Write(EolCode);
            writer.Write(EolCode);
            return writer.ToArray();
        }

        /// <summary>
        /// Returns the changing elements of a row, followed by two elements equal to <i>columns</i>.
        /// </summary>
        static int[] GetChangingElements(byte[] rows, int offset, int columns, int blackBit)
        {
            List<int> changes = new List<int>();
            int previous = 0;
            for (int x = 0; x < columns; x++)
            {
                int bit = (rows[offset + (x >> 3)] >> (7 - (x & 7))) & 1;
                int black = bit == blackBit ? 1 : 0;
                if (black != previous)
                {
                    changes.Add(x);
                    previous = black;
                }
            }
            changes.Add(columns);
            changes.Add(columns);
            return changes.ToArray();
        }

        static void WriteRun(BitWriter writer, int run, int color)
        {
            string[] terminating = color == 0 ? WhiteTerminatingCodes : BlackTerminatingCodes;
            string[] makeup = color == 0 ? WhiteMakeupCodes : BlackMakeupCodes;
            while (run >= 2560)
            {
                writer.Write(ExtendedMakeupCodes[ExtendedMakeupCodes.Length - 1]);
                run -= 2560;
            }
            if (run >= 64)
            {
                int m = run / 64;
                if (m <= makeup.Length)
                    writer.Write(makeup[m - 1]);
                else
                    writer.Write(ExtendedMakeupCodes[(m * 64 - 1792) / 64]);
                run -= m * 64;
            }
            writer.Write(terminating[run]);
        }

        #endregion



        #region Bit reader/writer

        sealed class BitReader
        {
            byte[] _data;
            internal int Position;

            internal BitReader(byte[] data)
            {
                _data = data;
            }

            internal bool IsEnd
            {
                get { return Position >= _data.Length * 8; }
            }

            internal int PeekBit()
            {
                return (_data[Position >> 3] >> (7 - (Position & 7))) & 1;
            }

            internal int ReadBit()
            {
                int bit = PeekBit();
                Position++;
                return bit;
            }

            internal void AlignToByte()
            {
                Position = (Position + 7) & ~7;
            }
        }

        sealed class BitWriter
        {
            MemoryStream _stream = new MemoryStream();
            int _current;
            int _count;

            internal void Write(string code)
            {
                for (int i = 0; i < code.Length; i++)
                {
                    _current = (_current << 1) | (code[i] == '1' ? 1 : 0);
                    _count++;
                    if (_count == 8)
                    {
                        _stream.WriteByte((byte)_current);
                        _current = 0;
                        _count = 0;
                    }
                }
            }

            internal byte[] ToArray()
            {
                if (_count > 0)
                    _stream.WriteByte((byte)(_current << (8 - _count)));
                _count = 0;
                _current = 0;
                return _stream.ToArray();
            }
        }

        #endregion

    }
}
