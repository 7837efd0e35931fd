using System.Collections.Generic;

using ColorConversion;

namespace App.Resources
{
    /// <summary>
    /// The code words of ITU-T T.4/T.6: the two-dimensional modes and the run-length codes
    /// (terminating codes for runs 0..63, makeup codes for runs 64..1728 and 1792..2560; 027's FaxCodeTables).
    /// </summary>
    internal static class MmrCodes
    {
        // V0, VR1, VR2, VR3, VL1, VL2, VL3, horizontal, pass, EOL
        internal static readonly string[] Modes = {
            "1", "011", "000011", "0000011", "010", "000010", "0000010", "001", "0001", "000000000001" };

        // the run-length codes: terminating (runs 0..63) and makeup (index run / 64, 1..40) codes
        internal static readonly FaxCodeTables Runs = FaxCodeTables.GetInstance();

        /// <summary>
        /// Returns the lookup key of a code word: its bits behind a leading 1.
        /// </summary>
        internal static int Key(string code)
        {
            // The leading 1 keeps leading zeros apart: "011" gives 1011 = 11, "1" gives 3.
            int key = 1;
            foreach (char c in code)
                key = (key << 1) | (c - '0');
            return key;
        }

        internal static int Key(BitCode code)
        {
            return (1 << code.Length) | (int)code.Bits;
        }
    }

    /// <summary>
    /// Encodes bitmaps with MMR (ITU-T T.6) coding, ending the data with EOFB.
    /// </summary>
    internal static class MmrEncoder
    {
        internal static byte[] Encode(BinaryBitmap bitmap)
        {
            List<byte> output = new List<byte>();
            int current = 0;
            int bitCount = 0;
            int width = bitmap.GetWidth();
            int referenceCount = 0;
            // The first reference is an all-white line with no changes, width serving as the end
            // marker.
            int[] reference = new int[] { width, width };
            List<int> lineChanges = new List<int>();
            for (int y = 0; y < bitmap.GetHeight(); y++)
            {
                lineChanges.Clear();
                // Lines start white, so a black pixel at x = 0 records a change at 0.
                int previous = 0;
                for (int x = 0; x < width; x++)
                {
                    int pixel = bitmap.GetPixel(x, y);
                    if (pixel != previous)
                    {
                        lineChanges.Add(x);
                        previous = pixel;
                    }
                }
                int lineCount;
                int[] line = BitmapDecoder.BuildReference(lineChanges, width, out lineCount);

                int a0 = -1;
                int color = 0;
                while (a0 < width)
                {
                    int a1 = BitmapDecoder.FindChange(line, lineCount, a0, color);
                    int b1 = BitmapDecoder.FindChange(reference, referenceCount, a0, color);
                    int b2 = b1 < width ? BitmapDecoder.NextChange(reference, referenceCount, b1) : width;
                    // a0 starts before the line; start makes the first horizontal run count from
                    // the left edge.
                    int start = a0 < 0 ? 0 : a0;
                    // Pass mode when b2 lies strictly left of a1; a0 moves to b2 and the color
                    // stays.
                    if (b2 < a1)
                    {
                        Write(output, ref current, ref bitCount, MmrCodes.Modes[8]);
                        a0 = b2;
                    }
                    else if (a1 - b1 >= -3 && a1 - b1 <= 3)
                    {
                        int d = a1 - b1;
                        // d of 0..3 picks V0 and VR1..VR3; -1..-3 map to 4..6, VL1..VL3.
                        Write(output, ref current, ref bitCount, MmrCodes.Modes[d >= 0 ? d : 3 - d]);
                        a0 = a1;
                        color = 1 - color;
                    }
                    else
                    {
                        int a2 = a1 < width ? BitmapDecoder.NextChange(line, lineCount, a1) : width;
                        Write(output, ref current, ref bitCount, MmrCodes.Modes[7]);
                        // Runs a0a1 in the current color and a1a2 in the other; the color stays
                        // since a0 moves past two changes.
                        WriteRun(output, ref current, ref bitCount, a1 - start, color);
                        WriteRun(output, ref current, ref bitCount, a2 - a1, 1 - color);
                        a0 = a2;
                    }
                }
                // The coded line becomes the reference for the next row.
                reference = line;
                referenceCount = lineCount;
            }
            // EOFB
            Write(output, ref current, ref bitCount, MmrCodes.Modes[9]);
            Write(output, ref current, ref bitCount, MmrCodes.Modes[9]);
            // The last partial byte is padded with zero bits on the right.
            if (bitCount > 0)
                output.Add((byte)(current << (8 - bitCount)));
            return output.ToArray();
        }

        private static void WriteRun(List<byte> output, ref int current, ref int bitCount, int run, int color)
        {
            BitCode[] terminating = color == 0 ? MmrCodes.Runs.WhiteTerminatingCodes : MmrCodes.Runs.BlackTerminatingCodes;
            BitCode[] makeup = color == 0 ? MmrCodes.Runs.WhiteMakeupCodes : MmrCodes.Runs.BlackMakeupCodes;
            // Runs over 2560 repeat the 2560 makeup code. Example: 3000 gives 2560, then makeup
            // 384 and terminating 56.
            while (run > 2560)
            {
                Write(output, ref current, ref bitCount, makeup[2560 / 64]);
                run -= 2560;
            }
            if (run >= 64)
            {
                Write(output, ref current, ref bitCount, makeup[run / 64]);
                run %= 64;
            }
            Write(output, ref current, ref bitCount, terminating[run]);
        }

        private static void Write(List<byte> output, ref int current, ref int bitCount, string code)
        {
            // The length comes from the string, so leading zero bits are kept.
            Write(output, ref current, ref bitCount, new BitCode { Bits = System.Convert.ToUInt32(code, 2), Length = (byte)code.Length });
        }

        private static void Write(List<byte> output, ref int current, ref int bitCount, BitCode code)
        {
            // Bits go most significant first; current holds at most 7 pending bits between calls.
            for (int i = code.Length - 1; i >= 0; i--)
            {
                current = (current << 1) | (int)((code.Bits >> i) & 1);
                bitCount++;
                if (bitCount == 8)
                {
                    output.Add((byte)current);
                    current = 0;
                    bitCount = 0;
                }
            }
        }
    }
}
