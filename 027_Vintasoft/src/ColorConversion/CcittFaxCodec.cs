using System;
using System.Collections.Generic;
using System.IO;

namespace ColorConversion
{
    /// <summary>
    /// The CCITTFaxDecode filter of PDF (PDF 32000-1, 7.4.6): decodes ITU-T T.4 (one- and
    /// two-dimensional) and T.6 (Group 4) data (Group 4 data is written by 027's CcittEncoder).
    /// Lines are handled as lists of changing elements (positions where the colour changes;
    /// the colour left of the line is white). Public: the TIFF strip reader and
    /// Vintasoft.Imaging.Pdf's image filter call it.
    /// </summary>
    public static class CcittFaxCodec
    {

        #region Code tables (ITU-T T.4 mode codes; the run-length codes are 027's FaxCodeTables)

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
            FaxCodeTables tables = FaxCodeTables.GetInstance();
            for (int color = 0; color < 2; color++)
            {
                Dictionary<int, int> table = new Dictionary<int, int>();
                BitCode[] terminating = color == 0 ? tables.WhiteTerminatingCodes : tables.BlackTerminatingCodes;
                BitCode[] makeup = color == 0 ? tables.WhiteMakeupCodes : tables.BlackMakeupCodes;
                for (int i = 0; i < terminating.Length; i++)
                    table.Add((terminating[i].Length << 16) | (int)terminating[i].Bits, i);
                // makeup codes are indexed by run / 64 (index 0 unused)
                for (int i = 1; i < makeup.Length; i++)
                    table.Add((makeup[i].Length << 16) | (int)makeup[i].Bits, i * 64);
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
        public static byte[] Decode(byte[] data, int k, int columns, int rows, bool blackIs1, bool encodedByteAlign)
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



        #region Bit reader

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

        #endregion

    }
}
