using System;
using System.Collections.Generic;

using Vintasoft.Imaging.Codecs.ImageFiles;
using Vintasoft.Imaging.Utils;

namespace RawInternal
{
    /// <summary>
    /// ITU T.81 lossless (SOF3) JPEG decoder of CR2 raw data. Returns the samples row by row
    /// (rawWidth = frame width x components), put back in place when the data is cut in slices.
    /// </summary>
    internal class LosslessDecoder
    {
        internal ushort[] Decode(ImageFileSource source, int offset, out int rawWidth, out int height, out int width, out int colorMode,
            ushort[] sliceInfo, ushort[] camMul, IProgressController progressController, object sender)
        {
            return DecodeJpeg(source, offset, out rawWidth, out height, out width, out colorMode, sliceInfo);
        }

        internal static ushort[] DecodeJpeg(ImageFileSource source, int offset, out int rawWidth, out int height, out int width, out int colorMode, ushort[] sliceInfo)
        {
            // The outputs start at 0, so every early null return leaves them 0.
            rawWidth = height = width = colorMode = 0;
            Dictionary<int, int[][]> tables = new Dictionary<int, int[][]>();
            int frameWidth = 0, components = 0, predictor = 1;
            int[] componentTables = null;
            byte[] data;
            // The source position is shared, so the header walk and the read of the rest of the
            // stream run under one lock and no other reader can move it in between.
            lock (source.Stream)
            {
                source.Position = offset;
                // The data must start with the FF D8 marker at the given offset; otherwise the
                // result is null.
                if (source.ReadByte() != 0xFF || source.ReadByte() != 0xD8)
                    return null;
                while (true)
                {
                    if (source.ReadByte() != 0xFF)
                        return null;
                    int marker = source.ReadByte();
                    // The big-endian length counts its own two bytes, hence length - 2.
                    int length = (source.ReadByte() << 8) | source.ReadByte();
                    byte[] segment = new byte[length - 2];
                    source.ReadBytes(segment);
                    if (marker == 0xC4)
                    {
                        int p = 0;
                        while (p < segment.Length)
                        {
                            // The low four bits give the table id; a later table with the same id
                            // replaces the earlier one.
                            int id = segment[p] & 15;
                            int[] counts = new int[17];
                            int total = 0;
                            // counts[i] is the number of codes of length i; counts[0] stays unused
                            // so the index equals the code length.
                            for (int i = 1; i <= 16; i++)
                                total += counts[i] = segment[p + i];
                            int[] values = new int[total];
                            for (int i = 0; i < total; i++)
                                values[i] = segment[p + 17 + i];
                            tables[id] = new int[][] { counts, values };
                            // One segment may hold several tables back to back.
                            p += 17 + total;
                        }
                    }
                    else if (marker == 0xC3)
                    {
                        // colorMode receives the sample precision of the frame.
                        colorMode = segment[0];
                        height = (segment[1] << 8) | segment[2];
                        frameWidth = (segment[3] << 8) | segment[4];
                        components = segment[5];
                    }
                    else if (marker == 0xDA)
                    {
                        int n = segment[0];
                        componentTables = new int[n];
                        // The high four bits of each component entry select its Huffman table.
                        for (int i = 0; i < n; i++)
                            componentTables[i] = segment[2 + i * 2] >> 4;
                        // This is the predictor selection value (1 to 7) of the lossless scan.
                        predictor = segment[1 + n * 2];
                        break;
                    }
                }
                // Everything after the scan header up to the end of the source is taken as coded
                // data; decoding stops after height rows.
                data = new byte[source.Length - source.Position];
                source.ReadBytes(data);
            }
            // Here rawWidth and width are still 0, while height already holds the frame height.
            if (colorMode == 15)
                return null;
            // Components are interleaved in a row: for example, 2 components of 1736 columns give
            // 3472 samples per row.
            rawWidth = width = frameWidth * components;
            ushort[] samples = new ushort[rawWidth * height];
            BitReader reader = new BitReader(data);
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < frameWidth; x++)
                {
                    for (int c = 0; c < components; c++)
                    {
                        // Components beyond the scan's list reuse its last table.
                        int[][] table = tables[componentTables[Math.Min(c, componentTables.Length - 1)]];
                        int diff = reader.ReadDiff(table);
                        int index = y * rawWidth + x * components + c;
                        // ra is the left neighbour of the same component (components apart), rb
                        // the one above, rc the one above-left.
                        int ra = x > 0 ? samples[index - components] : 0;
                        int rb = y > 0 ? samples[index - rawWidth] : 0;
                        int rc = x > 0 && y > 0 ? samples[index - rawWidth - components] : 0;
                        int prediction;
                        // The first sample is predicted as 2^(P-1), so 8192 for P = 14; the first
                        // row uses the left neighbour, and the first column uses the one above.
                        if (y == 0 && x == 0)
                            prediction = 1 << (colorMode - 1);
                        else if (y == 0)
                            prediction = ra;
                        else if (x == 0)
                            prediction = rb;
                        else
                        {
                            switch (predictor)
                            {
                                case 2: prediction = rb; break;
                                case 3: prediction = rc; break;
                                case 4: prediction = ra + rb - rc; break;
                                case 5: prediction = ra + ((rb - rc) >> 1); break;
                                case 6: prediction = rb + ((ra - rc) >> 1); break;
                                case 7: prediction = (ra + rb) >> 1; break;
                                // Predictor 1, and any value not listed, uses the left neighbour.
                                default: prediction = ra; break;
                            }
                        }
                        // The cast wraps modulo 65536, as the modulo arithmetic of lossless JPEG
                        // expects.
                        samples[index] = (ushort)(prediction + diff);
                    }
                }
            }
            // Samples are rearranged only when there are three entries and a positive slice count.
            if (sliceInfo != null && sliceInfo.Length >= 3 && sliceInfo[0] > 0)
                samples = Unslice(samples, rawWidth, height, sliceInfo);
            return samples;
        }

        /// <summary>
        /// The decoded stream holds sliceInfo[0] slices of sliceInfo[1] columns and one last slice
        /// of sliceInfo[2] columns, each slice from top to bottom.
        /// </summary>
        static ushort[] Unslice(ushort[] samples, int rawWidth, int height, ushort[] sliceInfo)
        {
            ushort[] result = new ushort[samples.Length];
            for (int i = 0; i < samples.Length; i++)
            {
                // Example: sliceInfo {1, 4, 2}, height 2, rawWidth 6. Samples 0-7 fill columns 0-3
                // row by row; sample 9 lands in slice 1, row 0, column 5.
                int slice = i / (sliceInfo[1] * height);
                int sliceWidth = sliceInfo[1];
                if (slice >= sliceInfo[0])
                {
                    slice = sliceInfo[0];
                    sliceWidth = sliceInfo[2];
                }
                int inSlice = i - slice * sliceInfo[1] * height;
                int row = inSlice / sliceWidth;
                int column = inSlice % sliceWidth + slice * sliceInfo[1];
                // Positions outside the image are dropped, and unfilled ones stay 0.
                if (row < height && column < rawWidth)
                    result[row * rawWidth + column] = samples[i];
            }
            return result;
        }

        /// <summary>
        /// Reads Huffman codes and difference bits from entropy-coded data (FF 00 stuffing).
        /// </summary>
        class BitReader
        {
            byte[] data;
            int position;
            int bitBuffer;
            int bitCount;

            internal BitReader(byte[] data)
            {
                this.data = data;
            }

            int ReadBit()
            {
                if (bitCount == 0)
                {
                    int value = position < data.Length ? data[position++] : 0;
                    // An FF followed by 00 is a data byte, and the 00 is skipped; reads past the
                    // end give zero bits.
                    if (value == 0xFF && position < data.Length && data[position] == 0)
                        position++;
                    bitBuffer = value;
                    bitCount = 8;
                }
                bitCount--;
                return (bitBuffer >> bitCount) & 1;
            }

            int ReadBits(int count)
            {
                int value = 0;
                for (int i = 0; i < count; i++)
                    value = (value << 1) | ReadBit();
                return value;
            }

            internal int ReadDiff(int[][] table)
            {
                int[] counts = table[0];
                int[] values = table[1];
                int code = 0, first = 0, index = 0;
                for (int length = 1; length <= 16; length++)
                {
                    code |= ReadBit();
                    int count = counts[length];
                    // The code matches when it lies in [first, first + count), the codes of this
                    // length.
                    if (code - count < first)
                    {
                        int ssss = values[index + code - first];
                        if (ssss == 0)
                            return 0;
                        // SSSS 16 stands for a difference of 32768 with no extra bits.
                        if (ssss == 16)
                            return 32768;
                        int bits = ReadBits(ssss);
                        // Extra bits below 2^(ssss-1) are negative: with ssss 3, bits 010 (2) give
                        // 2 - 7 = -5.
                        if (bits < (1 << (ssss - 1)))
                            bits -= (1 << ssss) - 1;
                        return bits;
                    }
                    index += count;
                    // The first code of the next length is (first + count) shifted left by one.
                    first = (first + count) << 1;
                    code <<= 1;
                }
                // When no code matches within 16 bits, the difference is 0.
                return 0;
            }
        }
    }
}
