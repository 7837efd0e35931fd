using System.Collections.Generic;

namespace App.Resources
{
    /// <summary>
    /// The code words of ITU-T T.4/T.6: the two-dimensional modes and the run-length codes
    /// (terminating codes for runs 0..63, makeup codes for runs 64..1728 and 1792..2560).
    /// </summary>
    internal static class MmrCodes
    {
        // V0, VR1, VR2, VR3, VL1, VL2, VL3, horizontal, pass, EOL
        internal static readonly string[] Modes = {
            "1", "011", "000011", "0000011", "010", "000010", "0000010", "001", "0001", "000000000001" };

        internal static readonly string[] WhiteTerminating = {
            "00110101", "000111", "0111", "1000", "1011", "1100", "1110", "1111",
            "10011", "10100", "00111", "01000", "001000", "000011", "110100", "110101",
            "101010", "101011", "0100111", "0001100", "0001000", "0010111", "0000011", "0000100",
            "0101000", "0101011", "0010011", "0100100", "0011000", "00000010", "00000011", "00011010",
            "00011011", "00010010", "00010011", "00010100", "00010101", "00010110", "00010111", "00101000",
            "00101001", "00101010", "00101011", "00101100", "00101101", "00000100", "00000101", "00001010",
            "00001011", "01010010", "01010011", "01010100", "01010101", "00100100", "00100101", "01011000",
            "01011001", "01011010", "01011011", "01001010", "01001011", "00110010", "00110011", "00110100" };

        internal static readonly string[] BlackTerminating = {
            "0000110111", "010", "11", "10", "011", "0011", "0010", "00011",
            "000101", "000100", "0000100", "0000101", "0000111", "00000100", "00000111", "000011000",
            "0000010111", "0000011000", "0000001000", "00001100111", "00001101000", "00001101100", "00000110111", "00000101000",
            "00000010111", "00000011000", "000011001010", "000011001011", "000011001100", "000011001101", "000001101000", "000001101001",
            "000001101010", "000001101011", "000011010010", "000011010011", "000011010100", "000011010101", "000011010110", "000011010111",
            "000001101100", "000001101101", "000011011010", "000011011011", "000001010100", "000001010101", "000001010110", "000001010111",
            "000001100100", "000001100101", "000001010010", "000001010011", "000000100100", "000000110111", "000000111000", "000000100111",
            "000000101000", "000001011000", "000001011001", "000000101011", "000000101100", "000001011010", "000001100110", "000001100111" };

        // runs 64..1728
        internal static readonly string[] WhiteMakeup = {
            "11011", "10010", "010111", "0110111", "00110110", "00110111", "01100100", "01100101",
            "01101000", "01100111", "011001100", "011001101", "011010010", "011010011", "011010100", "011010101",
            "011010110", "011010111", "011011000", "011011001", "011011010", "011011011", "010011000", "010011001",
            "010011010", "011000", "010011011" };

        internal static readonly string[] BlackMakeup = {
            "0000001111", "000011001000", "000011001001", "000001011011", "000000110011", "000000110100", "000000110101", "0000001101100",
            "0000001101101", "0000001001010", "0000001001011", "0000001001100", "0000001001101", "0000001110010", "0000001110011", "0000001110100",
            "0000001110101", "0000001110110", "0000001110111", "0000001010010", "0000001010011", "0000001010100", "0000001010101", "0000001011010",
            "0000001011011", "0000001100100", "0000001100101" };

        // runs 1792..2560, the same for both colours
        internal static readonly string[] ExtendedMakeup = {
            "00000001000", "00000001100", "00000001101", "000000010010", "000000010011", "000000010100", "000000010101",
            "000000010110", "000000010111", "000000011100", "000000011101", "000000011110", "000000011111" };

        /// <summary>
        /// Returns the lookup key of a code word: its bits behind a leading 1.
        /// </summary>
        internal static int Key(string code)
        {
            int key = 1;
            foreach (char c in code)
                key = (key << 1) | (c - '0');
            return key;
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
            int[] reference = new int[] { width, width };
            List<int> lineChanges = new List<int>();
            for (int y = 0; y < bitmap.GetHeight(); y++)
            {
                lineChanges.Clear();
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
                    int start = a0 < 0 ? 0 : a0;
                    if (b2 < a1)
                    {
                        Write(output, ref current, ref bitCount, MmrCodes.Modes[8]);
                        a0 = b2;
                    }
                    else if (a1 - b1 >= -3 && a1 - b1 <= 3)
                    {
                        int d = a1 - b1;
                        Write(output, ref current, ref bitCount, MmrCodes.Modes[d >= 0 ? d : 3 - d]);
                        a0 = a1;
                        color = 1 - color;
                    }
                    else
                    {
                        int a2 = a1 < width ? BitmapDecoder.NextChange(line, lineCount, a1) : width;
                        Write(output, ref current, ref bitCount, MmrCodes.Modes[7]);
                        WriteRun(output, ref current, ref bitCount, a1 - start, color);
                        WriteRun(output, ref current, ref bitCount, a2 - a1, 1 - color);
                        a0 = a2;
                    }
                }
                reference = line;
                referenceCount = lineCount;
            }
            // EOFB
            Write(output, ref current, ref bitCount, MmrCodes.Modes[9]);
            Write(output, ref current, ref bitCount, MmrCodes.Modes[9]);
            if (bitCount > 0)
                output.Add((byte)(current << (8 - bitCount)));
            return output.ToArray();
        }

        private static void WriteRun(List<byte> output, ref int current, ref int bitCount, int run, int color)
        {
            string[] terminating = color == 0 ? MmrCodes.WhiteTerminating : MmrCodes.BlackTerminating;
            string[] makeup = color == 0 ? MmrCodes.WhiteMakeup : MmrCodes.BlackMakeup;
            while (run > 2560)
            {
                Write(output, ref current, ref bitCount, MmrCodes.ExtendedMakeup[MmrCodes.ExtendedMakeup.Length - 1]);
                run -= 2560;
            }
            if (run >= 1792)
            {
                Write(output, ref current, ref bitCount, MmrCodes.ExtendedMakeup[(run - 1792) / 64]);
                run %= 64;
            }
            else if (run >= 64)
            {
                Write(output, ref current, ref bitCount, makeup[run / 64 - 1]);
                run %= 64;
            }
            Write(output, ref current, ref bitCount, terminating[run]);
        }

        private static void Write(List<byte> output, ref int current, ref int bitCount, string code)
        {
            foreach (char c in code)
            {
                current = (current << 1) | (c - '0');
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
