/*
 * Decodes Huffman-coded JPEG blocks, reading bits through HuffmanTables against each component's
 * DC and AC tables and keeping a running DC prediction per component. The constructor fixes the
 * sample precision up front and accepts only 8 or 12 bits. SkipBlock consumes one block's bits
 * without storing coefficients, yet still advances the DC prediction so later blocks of that
 * component stay in step.
 */
using Vintasoft.Imaging.Codecs.ImageFiles;

namespace ColorConversion
{
    internal partial class HuffmanBlockDecoder
    {
        internal BitReader HuffmanTables;
        internal ImageFileSource Source;
        internal ComponentList ScanHeader;
        internal int[] DcPredictions;
        JpegInverseDct _inverseDct;
        FastDctTables _fastDctTables;
        DecodeOptions _options;
        int[][] _coefficients;
        int[][] _blocks;

        int _blockIndex;

        /// <summary>
        /// Allocates count blocks of 64 coefficients each; any precision other than 8 or 12 throws
        /// JpegFileException from the constructor.
        /// </summary>
        internal HuffmanBlockDecoder(int count, DecodeOptions type, int bits)
        {
            _options = type;
            _blocks = new int[count][];
            for (int i = 0; i < count; i++)
            {
                _blocks[i] = new int[64];
            }

            int bit_len = bits;
            switch (bit_len)
            {
                case 8:
                    _inverseDct = new JpegInverseDct();
                    break;
                case 12:
                    _fastDctTables = new FastDctTables();
                    break;
                default:
                    throw new Vintasoft.Imaging.Codecs.ImageFiles.Jpeg.JpegFileException();
            }
        }

        private void SkipBlock(JpegComponentInfo jpeg_block, int component)
        {
            if (jpeg_block.DcTable.GetCodeLengths() == null)
            {
                jpeg_block.DcTable.BuildLookup();
            }
            int bit_count = HuffmanTables.DecodeValue(jpeg_block.DcTable);
            DcPredictions[component] += BitReader.ExtendValue(HuffmanTables.ReadBits(bit_count), bit_count);

            HuffmanTable ac_table = jpeg_block.AcTable;
            if (ac_table.GetCodeLengths() == null)
            {
                ac_table.BuildLookup();
            }
            // Position 0 is the DC coefficient, so the AC walk starts at 1. For example, symbol
            // 0x32 moves pos by 3 + 1 = 4 and skips 2 value bits, 0xF0 jumps 16, and any size-0
            // symbol below 0xF0 ends the block.
            int pos = 1;
            while (pos < 64)
            {
                int itb = HuffmanTables.DecodeValue(ac_table);
                int r = itb & 0xf;
                if (r == 0)
                {
                    if (itb < 0xf0)
                        break;
                    else
                    {
                        pos += 16;
                    }
                }
                else
                {
                    pos += (itb >> 4) + 1;
                    HuffmanTables.SkipBits(r);
                }
            }
        }

        private static int[] _bitLengthTable = {
			0,	1,	 2,	 2,	 3,	 3,  3,  4,  4,  4,  4,  5, 5,  5, 5, 5,
			6,	6,	 6,	 6,	 6,	 6,  7,  7,  7,  7,  7,  7, 7,  8, 8, 8,
			8,	8,	 8,	 8,	 8,  9,  9,  9,  9,  9,  9,  9, 9, 10,10,10,
			10,	10, 10, 11, 11, 11, 11, 11, 12, 12, 12, 12, 13, 13, 13,14,
			14,	15};
    }
}
