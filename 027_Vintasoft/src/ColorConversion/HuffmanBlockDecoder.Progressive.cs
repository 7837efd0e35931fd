using System;
using Vintasoft.Imaging.Codecs.ImageFiles.Jpeg;

namespace ColorConversion
{
    internal partial class HuffmanBlockDecoder
    {
        /// <summary>
        /// Decodes one scan of a progressive Huffman frame (ITU-T T.81, G.1.2) into the coefficient
        /// store of each of its components: coefficients[i] holds zigzag-ordered blocks,
        /// blocksPerLine[i] of them a row. A DC scan (spectralStart 0) may be interleaved; an AC
        /// scan covers one component. approximationHigh 0 marks a first scan, otherwise the scan
        /// refines by one bit at approximationLow.
        /// </summary>
        internal void DecodeProgressiveScan(JpegComponentInfo[] components, short[][] coefficients, int[] blocksPerLine,
            int mcusPerLine, int mcuRows, int blocksWide, int blocksHigh,
            int spectralStart, int spectralEnd, int approximationHigh, int approximationLow, int restartInterval)
        {
            // DC predictions start at zero for every scan.
            DcPredictions = new int[components.Length];
            ProgressiveAcRefiner refiner = new ProgressiveAcRefiner();
            int endOfBandRun = 0;
            bool interleaved = components.Length > 1;
            // A scan with one component runs block by block over blocksWide x blocksHigh. An
            // interleaved scan runs MCU by MCU.
            int mcuCount = interleaved ? mcusPerLine * mcuRows : blocksWide * blocksHigh;
            for (int mcu = 0; mcu < mcuCount; mcu++)
            {
                // At every restartInterval-th MCU, the bit reader, the DC predictions, the
                // end-of-band run and the refiner state are all reset together.
                if (restartInterval > 0 && mcu > 0 && mcu % restartInterval == 0)
                {
                    HuffmanTables.Restart();
                    Array.Clear(DcPredictions, 0, DcPredictions.Length);
                    endOfBandRun = 0;
                    refiner.Restart();
                }
                for (int c = 0; c < components.Length; c++)
                {
                    JpegComponentInfo component = components[c];
                    // In a non-interleaved scan each block is its own MCU, so the sampling factors
                    // count as 1.
                    int h = interleaved ? component.HorizontalSampling : 1;
                    int v = interleaved ? component.VerticalSampling : 1;
                    int perLine = interleaved ? mcusPerLine : blocksWide;
                    short[] store = coefficients[c];
                    for (int by = 0; by < v; by++)
                    {
                        for (int bx = 0; bx < h; bx++)
                        {
                            // Example: perLine=4, h=2, mcu=5 gives blockX = 2+bx and blockY =
                            // v+by.
                            int blockX = (mcu % perLine) * h + bx;
                            int blockY = (mcu / perLine) * v + by;
                            // Each block takes 64 consecutive entries of the store.
                            int offset = (blockY * blocksPerLine[c] + blockX) * 64;
                            if (spectralStart == 0)
                            {
                                if (approximationHigh == 0)
                                {
                                    // The lookup is built lazily the first time the table is used.
                                    if (component.DcTable.GetCodeLengths() == null)
                                        component.DcTable.BuildLookup();
                                    int bit_count = HuffmanTables.DecodeValue(component.DcTable);
                                    // The decoded symbol is a bit count. The extended difference
                                    // is added to the component's running DC value.
                                    DcPredictions[c] += BitReader.ExtendValue(HuffmanTables.ReadBits(bit_count), bit_count);
                                    // This is shifted by Al; later refinement scans OR in the
                                    // lower bits.
                                    store[offset] = (short)(DcPredictions[c] << approximationLow);
                                }
                                else if (HuffmanTables.ReadBit() == 1)
                                {
                                    // A DC refinement reads exactly one bit per block, with no
                                    // Huffman code.
                                    store[offset] = (short)(store[offset] | (1 << approximationLow));
                                }
                            }
                            else if (approximationHigh == 0)
                            {
                                // Blocks covered by an end-of-band run take no bits and keep their
                                // stored coefficients.
                                if (endOfBandRun > 0)
                                {
                                    endOfBandRun--;
                                    continue;
                                }
                                endOfBandRun = DecodeFirstAcBlock(component.AcTable, store, offset, spectralStart, spectralEnd, approximationLow);
                            }
                            else
                            {
                                // Refinement scans go through the refiner, which keeps its own
                                // end-of-band state across blocks.
                                refiner.RefineBlock(HuffmanTables, component.AcTable, store, component, offset, spectralStart, spectralEnd, approximationLow);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Decodes the AC coefficients of one block in a first AC scan (G.1.2.2); gives the number
        /// of following blocks that the end-of-band run also ends.
        /// </summary>
        private int DecodeFirstAcBlock(HuffmanTable ac_table, short[] store, int offset, int spectralStart, int spectralEnd, int approximationLow)
        {
            if (ac_table.GetCodeLengths() == null)
                ac_table.BuildLookup();
            for (int pos = spectralStart; pos <= spectralEnd; pos++)
            {
                int itb = HuffmanTables.DecodeValue(ac_table);
                // The high nibble is the zero run and the low nibble is the magnitude bit count.
                int run = itb >> 4;
                int r = itb & 0xf;
                if (r == 0)
                {
                    // EOBn: 2^run blocks plus run extra bits, minus this block. Example: run=2
                    // with extra bits 01 gives 4-1+1 = 4 more blocks.
                    if (run < 15)
                        return (1 << run) - 1 + (run > 0 ? HuffmanTables.ReadBits(run) : 0);
                    // ZRL (run 15, size 0) skips 16 positions: 15 here and 1 from the loop.
                    pos += 15;
                    continue;
                }
                pos += run;
                // A zero run that reaches past position 63 is rejected as corrupt data.
                if (pos > 63)
                    throw new JpegFileException();
                store[offset + pos] = (short)(BitReader.ExtendValue(HuffmanTables.ReadBits(r), r) << approximationLow);
            }
            // No end-of-band run continues past this block.
            return 0;
        }

        /// <summary>
        /// Dequantizes the stored blocks of a component and writes their samples to its plane
        /// through the inverse DCT.
        /// </summary>
        internal void StoreCoefficients(JpegComponentInfo component, short[] store, int blocksPerLine, int blockRows, byte[] plane, int stride)
        {
            // Both buffers are reused for every block.
            int[] coefficients = new int[64];
            int[] samples = new int[64];
            ushort[] quantization = component.Owner.GetValues();
            for (int blockY = 0; blockY < blockRows; blockY++)
            {
                for (int blockX = 0; blockX < blocksPerLine; blockX++)
                {
                    int offset = (blockY * blocksPerLine + blockX) * 64;
                    for (int i = 0; i < 64; i++)
                    {
                        // The coefficient and its quantization value are read at the same index,
                        // so each coefficient is scaled by its own quantizer.
                        int index = JpegTables.ZigZagOrder[i];
                        coefficients[i] = store[offset + index] * quantization[index];
                    }
                    _inverseDct.InverseDct(coefficients, samples);
                    // Block (blockX, blockY) fills the 8x8 samples at pixel (blockX*8, blockY*8).
                    StoreBlock(samples, plane, stride, blockX * 8, blockY * 8);
                }
            }
        }
    }
}
