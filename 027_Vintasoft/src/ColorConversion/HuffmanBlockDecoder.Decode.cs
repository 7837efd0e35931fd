using System;
using Vintasoft.Imaging.Codecs.ImageFiles.Jpeg;

namespace ColorConversion
{
    internal partial class HuffmanBlockDecoder
    {
        /// <summary>
        /// Decodes one 8x8 block of a sequential Huffman scan (ITU-T T.81, F.2.2.1 and F.2.2.2),
        /// dequantizes it with the component's table and gives its samples through the inverse DCT
        /// (each sample as 32768 + 256 * (value - 128)).
        /// </summary>
        internal void DecodeBlock(JpegComponentInfo jpeg_block, int component, int[] samples)
        {
            if (jpeg_block.DcTable.GetCodeLengths() == null)
            {
                jpeg_block.DcTable.BuildLookup();
            }
            int[] zigzag = _blocks[component];
            Array.Clear(zigzag, 0, 64);
            int bit_count = HuffmanTables.DecodeValue(jpeg_block.DcTable);
            DcPredictions[component] += BitReader.ExtendValue(HuffmanTables.ReadBits(bit_count), bit_count);
            zigzag[0] = DcPredictions[component];

            HuffmanTable ac_table = jpeg_block.AcTable;
            if (ac_table.GetCodeLengths() == null)
            {
                ac_table.BuildLookup();
            }
            int pos = 1;
            while (pos < 64)
            {
                int itb = HuffmanTables.DecodeValue(ac_table);
                int r = itb & 0xf;
                if (r == 0)
                {
                    if (itb < 0xf0)
                        break;
                    pos += 16;
                    continue;
                }
                pos += itb >> 4;
                if (pos > 63)
                    throw new JpegFileException();
                zigzag[pos] = BitReader.ExtendValue(HuffmanTables.ReadBits(r), r);
                pos++;
            }

            if (_coefficients == null)
            {
                _coefficients = new int[_blocks.Length][];
            }
            if (_coefficients[component] == null)
            {
                _coefficients[component] = new int[64];
            }
            int[] coefficients = _coefficients[component];
            ushort[] quantization = jpeg_block.Owner.GetValues();
            for (int i = 0; i < 64; i++)
            {
                int index = JpegTables.ZigZagOrder[i];
                coefficients[i] = zigzag[index] * quantization[index];
            }
            _inverseDct.InverseDct(coefficients, samples);
        }

        /// <summary>
        /// Decodes the blocks of one sequential scan into the sample planes of its components
        /// (one byte per sample, planes[i] with row length strides[i]). An interleaved scan
        /// (more than one component) runs MCU by MCU, each holding H x V blocks of every component
        /// (A.2.3); a scan of one component runs block by block over blocksWide x blocksHigh.
        /// A restart interval above 0 resets the DC predictions after that many MCUs (F.2.2.1).
        /// </summary>
        internal void DecodeScan(JpegComponentInfo[] components, byte[][] planes, int[] strides,
            int mcusPerLine, int mcuRows, int blocksWide, int blocksHigh, int restartInterval)
        {
            DcPredictions = new int[components.Length];
            int[] samples = new int[64];
            bool interleaved = components.Length > 1;
            int mcuCount = interleaved ? mcusPerLine * mcuRows : blocksWide * blocksHigh;
            for (int mcu = 0; mcu < mcuCount; mcu++)
            {
                if (restartInterval > 0 && mcu > 0 && mcu % restartInterval == 0)
                {
                    HuffmanTables.Restart();
                    Array.Clear(DcPredictions, 0, DcPredictions.Length);
                }
                for (int c = 0; c < components.Length; c++)
                {
                    JpegComponentInfo component = components[c];
                    int h = interleaved ? component.HorizontalSampling : 1;
                    int v = interleaved ? component.VerticalSampling : 1;
                    int perLine = interleaved ? mcusPerLine : blocksWide;
                    for (int by = 0; by < v; by++)
                    {
                        for (int bx = 0; bx < h; bx++)
                        {
                            DecodeBlock(component, c, samples);
                            int x = ((mcu % perLine) * h + bx) * 8;
                            int y = ((mcu / perLine) * v + by) * 8;
                            StoreBlock(samples, planes[c], strides[c], x, y);
                        }
                    }
                }
            }
        }

        private static void StoreBlock(int[] samples, byte[] plane, int stride, int x, int y)
        {
            for (int row = 0; row < 8; row++)
            {
                int offset = (y + row) * stride + x;
                for (int column = 0; column < 8; column++)
                {
                    int value = samples[row * 8 + column] >> 8;
                    plane[offset + column] = (byte)(value < 0 ? 0 : (value > 255 ? 255 : value));
                }
            }
        }
    }
}
