using System;
using System.Collections.Generic;

using Vintasoft.Imaging.Codecs;

namespace App.Resources
{
    /// <summary>
    /// Receives the decoded rows of a bitmap.
    /// </summary>
    internal abstract class ImageDataWriter : IDisposable
    {
        /// <summary>
        /// Writes the packed row (first pixel in the high bit, a set bit is black) with the specified index.
        /// </summary>
        internal abstract void WriteRow(int y, byte[] row);

        public virtual void Dispose()
        {
        }
    }

    /// <summary>
    /// Writes the decoded rows into a buffer of packed rows.
    /// </summary>
    internal sealed class BufferImageDataWriter : ImageDataWriter
    {
        private readonly byte[] data;
        private readonly int stride;

        internal BufferImageDataWriter(byte[] data, int stride)
        {
            this.data = data;
            this.stride = stride;
        }

        internal override void WriteRow(int y, byte[] row)
        {
            // Exactly stride bytes are copied, so row must hold at least stride bytes.
            Array.Copy(row, 0, data, y * stride, stride);
        }
    }

    /// <summary>
    /// The MMR (ITU-T T.6) two-dimensional coding of bitmaps, as JBIG2 uses it: a set bit is black,
    /// the first reference line is white and the data may end with EOFB.
    /// </summary>
    internal sealed class BitmapDecoder
    {
        #region Fields

        /// <summary>
        /// Modes are negative so they never clash with the vertical offsets -3 to 3.
        /// </summary>
        private const int ModePass = -10;
        private const int ModeHorizontal = -11;
        private const int ModeEndOfLine = -12;

        /// <summary>
        /// The tables are static and built once for all decoders.
        /// </summary>
        private static Dictionary<int, int> whiteCodes;
        private static Dictionary<int, int> blackCodes;
        private static Dictionary<int, int> modeCodes;

        private readonly byte[] data;
        private readonly int length;
        private readonly bool lsbFirst;
        private readonly int width;
        private readonly int height;
        private readonly ImageDataWriter writer;
        private int bitPosition;

        #endregion



        #region Constructors

        internal BitmapDecoder(byte[] data, int length, bool lsbFirst, int width, int height, ImageDataWriter writer)
        {
            this.data = data;
            this.length = length;
            this.lsbFirst = lsbFirst;
            this.width = width;
            this.height = height;
            this.writer = writer;
            CreateTables();
        }

        #endregion



        #region Methods

        /// <summary>
        /// Decodes the rows and returns the number of data bytes used (EOFB included, when present).
        /// </summary>
        internal int Decode()
        {
            // The first reference line is all white: no changes, only the width sentinels.
            int[] reference = new int[] { width, width };
            int referenceCount = 0;
            // Packed row; a width of 10 takes 2 bytes.
            byte[] row = new byte[(width + 7) / 8];
            List<int> changes = new List<int>();
            for (int y = 0; y < height; y++)
            {
                Array.Clear(row, 0, row.Length);
                changes.Clear();
                // a0 starts before the first pixel, so a change at position 0 can still be found.
                int a0 = -1;
                int color = 0;
                while (a0 < width)
                {
                    int b1 = FindChange(reference, referenceCount, a0, color);
                    // b2 is the next change of either colour after b1, or width when b1 is already
                    // at the end.
                    int b2 = b1 < width ? NextChange(reference, referenceCount, b1) : width;
                    int mode = ReadCode(modeCodes);
                    int start = Math.Max(a0, 0);
                    if (mode == ModePass)
                    {
                        Fill(row, start, b2, color);
                        // Pass mode keeps the colour and records no change.
                        a0 = b2;
                    }
                    else if (mode == ModeHorizontal)
                    {
                        // Both runs are clamped to the width, and after them the colour is the
                        // same as before.
                        int a1 = Math.Min(width, start + ReadRun(color));
                        int a2 = Math.Min(width, a1 + ReadRun(1 - color));
                        Fill(row, start, a1, color);
                        Fill(row, a1, a2, 1 - color);
                        changes.Add(a1);
                        changes.Add(a2);
                        a0 = a2;
                    }
                    else if (mode >= -3 && mode <= 3)
                    {
                        // The vertical offset is added to b1 and clamped to 0..width.
                        int a1 = Math.Min(width, Math.Max(0, b1 + mode));
                        Fill(row, start, a1, color);
                        changes.Add(a1);
                        a0 = a1;
                        color = 1 - color;
                    }
                    else
                    {
                        throw new Jbig2DecoderException(LevelCode.Error);
                    }
                }
                writer.WriteRow(y, row);
                reference = BuildReference(changes, width, out referenceCount);
            }

            // the end of facsimile block, when present, belongs to the data
            int position = bitPosition;
            // When the next 24 bits are not EOFB, the position is restored so they are not
            // counted.
            if (ReadBits(24) != 0x001001)
                bitPosition = position;
            // Rounded up to whole bytes, with 17 bits giving 3, and capped at length because bits
            // past the end are read as zeros.
            return Math.Min(length, (bitPosition + 7) / 8);
        }

        /// <summary>
        /// Returns the first changing element after a0 that changes to the colour opposite to <i>color</i>.
        /// </summary>
        internal static int FindChange(int[] changes, int count, int a0, int color)
        {
            // Starting at the colour index and stepping by two keeps only the changes to the
            // opposite colour; width is returned when there is none.
            for (int i = color; i < count; i += 2)
            {
                if (changes[i] > a0)
                    return changes[i];
            }
            return changes[count];
        }

        internal static int NextChange(int[] changes, int count, int position)
        {
            for (int i = 0; i < count; i++)
            {
                if (changes[i] > position)
                    return changes[i];
            }
            return changes[count];
        }

        /// <summary>
        /// Keeps the changing elements of a line in increasing order; the width follows them twice.
        /// </summary>
        internal static int[] BuildReference(List<int> changes, int width, out int count)
        {
            List<int> result = new List<int>();
            foreach (int change in changes)
            {
                // A change that is not above the last one is dropped, and an equal one also
                // removes the last.
                if (result.Count > 0 && change <= result[result.Count - 1])
                {
                    // an empty run: the two changes cancel out
                    if (change == result[result.Count - 1])
                        result.RemoveAt(result.Count - 1);
                    continue;
                }
                result.Add(change);
            }
            count = result.Count;
            // Width is added twice as sentinels, so a lookup past the last change yields width.
            result.Add(width);
            result.Add(width);
            return result.ToArray();
        }

        private static void Fill(byte[] row, int from, int to, int color)
        {
            // The row is cleared beforehand, so white needs no writing.
            if (color == 0)
                return;
            for (int x = from; x < to; x++)
                row[x >> 3] |= (byte)(0x80 >> (x & 7));
        }

        private int ReadRun(int color)
        {
            int run = 0;
            while (true)
            {
                // Makeup codes add multiples of 64 and a terminating code below 64 ends the run;
                // 128 and 5 give 133.
                int value = ReadCode(color == 0 ? whiteCodes : blackCodes);
                if (value < 0)
                    throw new Jbig2DecoderException(LevelCode.Error);
                run += value;
                if (value < 64)
                    return run;
            }
        }

        private int ReadCode(Dictionary<int, int> codes)
        {
            int code = 0;
            for (int bits = 1; bits <= 13; bits++)
            {
                code = (code << 1) | ReadBit();
                int value;
                // The marker bit keeps codes of different lengths apart; the three bits 011 look
                // up 1011.
                if (codes.TryGetValue((1 << bits) | code, out value))
                    return value;
            }
            throw new Jbig2DecoderException(LevelCode.Error);
        }

        private int ReadBits(int count)
        {
            int value = 0;
            for (int i = 0; i < count; i++)
                value = (value << 1) | ReadBit();
            return value;
        }

        private int ReadBit()
        {
            int index = bitPosition >> 3;
            int shift = bitPosition & 7;
            bitPosition++;
            // Past length, zero bits are returned instead of failing.
            if (index >= length)
                return 0;
            return (data[index] >> (lsbFirst ? shift : 7 - shift)) & 1;
        }

        private static void CreateTables()
        {
            // modeCodes is assigned last, so this check passes only after all three tables exist.
            if (modeCodes != null)
                return;
            Dictionary<int, int> modes = new Dictionary<int, int>();
            string[] modeStrings = MmrCodes.Modes;
            // These values must follow the order of MmrCodes.Modes.
            int[] modeValues = new int[] { 0, 1, 2, 3, -1, -2, -3, ModeHorizontal, ModePass, ModeEndOfLine };
            for (int i = 0; i < modeStrings.Length; i++)
                modes.Add(MmrCodes.Key(modeStrings[i]), modeValues[i]);
            whiteCodes = CreateRunTable(MmrCodes.Runs.WhiteTerminatingCodes, MmrCodes.Runs.WhiteMakeupCodes);
            blackCodes = CreateRunTable(MmrCodes.Runs.BlackTerminatingCodes, MmrCodes.Runs.BlackMakeupCodes);
            modeCodes = modes;
        }

        private static Dictionary<int, int> CreateRunTable(ColorConversion.BitCode[] terminating, ColorConversion.BitCode[] makeup)
        {
            Dictionary<int, int> table = new Dictionary<int, int>();
            for (int i = 0; i < terminating.Length; i++)
                table.Add(MmrCodes.Key(terminating[i]), i);
            // Makeup index i stands for a run of i * 64; index 0 is not added.
            for (int i = 1; i < makeup.Length; i++)
                table.Add(MmrCodes.Key(makeup[i]), i * 64);
            // EOL: not a run
            table.Add(MmrCodes.Key("000000000001"), -1);
            return table;
        }

        #endregion
    }
}
