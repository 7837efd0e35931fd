using System;

using Vintasoft.Imaging.Codecs.ImageFiles.Tiff;
using Vintasoft.Imaging.Utils;

namespace RawInternal
{
    /// <summary>
    /// Decoder of the Nikon Huffman-compressed raw data (NEF compression 34713). Each sample is a
    /// Huffman-coded difference to the previous sample of the same colour in the row; the first two
    /// samples of a row are predicted from the first two of the row two above (starting from the
    /// values in maker note tag 0x96, which also holds the version, the linearization curve and the
    /// row where a lossy file switches to its second table).
    /// </summary>
    internal class LosslessJpegDecoder
    {
        /// <summary>
        /// Huffman tables (counts of codes of length 1..16, then the symbols: low nibble is the
        /// length of the difference, high nibble the bits it is shifted by): 12-bit lossy, 12-bit lossy
        /// after the split row, 12-bit lossless, then the same three for 14 bits.
        /// </summary>
        static readonly byte[][] Tables =
        {
            new byte[] { 0, 1, 5, 1, 1, 1, 1, 1, 1, 2, 0, 0, 0, 0, 0, 0, 5, 4, 3, 6, 2, 7, 1, 0, 8, 9, 11, 10, 12 },
            new byte[] { 0, 1, 5, 1, 1, 1, 1, 1, 1, 2, 0, 0, 0, 0, 0, 0, 0x39, 0x5a, 0x38, 0x27, 0x16, 5, 4, 3, 2, 1, 0, 11, 12, 12 },
            new byte[] { 0, 1, 4, 2, 3, 1, 2, 0, 0, 0, 0, 0, 0, 0, 0, 0, 5, 4, 6, 3, 7, 2, 8, 1, 9, 0, 10, 11, 12 },
            new byte[] { 0, 1, 4, 3, 1, 1, 1, 1, 1, 2, 0, 0, 0, 0, 0, 0, 5, 6, 4, 7, 8, 3, 9, 2, 1, 0, 10, 11, 12, 13, 14 },
            new byte[] { 0, 1, 5, 1, 1, 1, 1, 1, 1, 1, 2, 0, 0, 0, 0, 0, 8, 0x5c, 0x4b, 0x3a, 0x29, 7, 6, 5, 4, 3, 2, 1, 0, 13, 14 },
            new byte[] { 0, 1, 4, 2, 2, 3, 1, 2, 0, 0, 0, 0, 0, 0, 0, 0, 7, 6, 8, 5, 9, 4, 10, 3, 11, 12, 2, 0, 1, 13, 14 },
        };

        byte[] data;
        int position;
        uint bitBuffer;
        int bitCount;

        internal ushort[] Decode(byte[] rawData, TiffFileFormat format, int bitsPerSample, MakerNoteReader makerNote, int rawWidth, int rows, IProgressController progressController, object sender)
        {
            TiffTag linearizationTag = makerNote.GetTags().Find(0x96);
            byte[] meta = linearizationTag.Data as byte[];
            TiffFileFormat metaFormat = makerNote.Format;
            int ver0 = meta[0], ver1 = meta[1];
            int offset = ver0 == 0x49 || ver1 == 0x58 ? 2112 : 2;
            int table = ver0 == 0x46 ? 2 : 0;
            if (bitsPerSample == 14)
                table += 3;
            int[,] vpred = new int[2, 2];
            for (int i = 0; i < 4; i++)
                vpred[i >> 1, i & 1] = ReadUInt16(meta, offset + i * 2, metaFormat);
            int max = (1 << bitsPerSample) & 0x7fff;
            int[] curve = new int[0x10000];
            for (int i = 0; i < curve.Length; i++)
                curve[i] = i;
            int curveSize = ReadUInt16(meta, offset + 8, metaFormat);
            int step = curveSize > 1 ? max / (curveSize - 1) : 0;
            int split = 0;
            if (ver0 == 0x44 && ver1 == 0x20 && step > 0)
            {
                for (int i = 0; i < curveSize; i++)
                    curve[i * step] = ReadUInt16(meta, offset + 10 + i * 2, metaFormat);
                for (int i = 0; i < max; i++)
                {
                    int baseIndex = i - i % step;
                    curve[i] = (curve[baseIndex] * (step - i % step) + curve[Math.Min(curve.Length - 1, baseIndex + step)] * (i % step)) / step;
                }
                split = ReadUInt16(meta, 562, metaFormat);
            }
            else if (ver0 != 0x46 && curveSize <= 0x4001)
            {
                for (int i = 0; i < curveSize; i++)
                    curve[i] = ReadUInt16(meta, offset + 10 + i * 2, metaFormat);
                max = curveSize;
            }
            while (max > 2 && curve[max - 2] == curve[max - 1])
                max--;

            int[] lookup = BuildLookup(Tables[table]);
            data = rawData;
            position = 0;
            bitBuffer = 0;
            bitCount = 0;
            ushort[] result = new ushort[rawWidth * rows];
            int[] hpred = new int[2];
            for (int row = 0; row < rows; row++)
            {
                if (progressController != null && progressController.IsCanceled)
                    return result;
                if (split != 0 && row == split)
                    lookup = BuildLookup(Tables[table + 1]);
                for (int col = 0; col < rawWidth; col++)
                {
                    int symbol = ReadSymbol(lookup);
                    int length = symbol & 15, shift = symbol >> 4;
                    int diff = 0;
                    if (length > 0)
                    {
                        diff = (((int)ReadBits(length - shift) << 1) + 1) << shift >> 1;
                        if ((diff & (1 << (length - 1))) == 0)
                            diff -= (1 << length) - (shift == 0 ? 1 : 0);
                    }
                    if (col < 2)
                        hpred[col] = vpred[row & 1, col] += diff;
                    else
                        hpred[col & 1] += diff;
                    result[row * rawWidth + col] = (ushort)curve[Math.Max(0, Math.Min(0x3fff, (int)(short)hpred[col & 1]))];
                }
            }
            return result;
        }

        static int ReadUInt16(byte[] bytes, int index, TiffFileFormat format)
        {
            if (index + 1 >= bytes.Length)
                return 0;
            return format == TiffFileFormat.BigEndian ? (bytes[index] << 8) | bytes[index + 1] : bytes[index] | (bytes[index + 1] << 8);
        }

        /// <summary>
        /// Returns a 16-bit lookup: entry (code bits padded with any bits) = (code length << 8) | symbol.
        /// </summary>
        static int[] BuildLookup(byte[] table)
        {
            int[] lookup = new int[1 << 16];
            int code = 0, symbolIndex = 16;
            for (int length = 1; length <= 16; length++)
            {
                for (int n = 0; n < table[length - 1]; n++, code++)
                {
                    int first = code << (16 - length), count = 1 << (16 - length);
                    for (int i = 0; i < count; i++)
                        lookup[first + i] = (length << 8) | table[symbolIndex];
                    symbolIndex++;
                }
                code <<= 1;
            }
            return lookup;
        }

        int ReadSymbol(int[] lookup)
        {
            Fill(16);
            int entry = lookup[(int)(bitBuffer >> (bitCount - 16)) & 0xffff];
            bitCount -= entry >> 8;
            return entry & 0xff;
        }

        uint ReadBits(int count)
        {
            if (count <= 0)
                return 0;
            Fill(count);
            bitCount -= count;
            return (bitBuffer >> bitCount) & (uint)((1 << count) - 1);
        }

        void Fill(int count)
        {
            while (bitCount < count)
            {
                uint value = position < data.Length ? data[position] : 0u;
                position++;
                bitBuffer = (bitBuffer << 8) | value;
                bitCount += 8;
            }
        }
    }
}
