/*
 * Decodes one successive-approximation refinement pass of progressive JPEG AC coefficients for a
 * block. New coefficients of magnitude 1 << bitPosition go into zero positions, and coefficients
 * that are already nonzero in the band each get one correction bit. endOfBandRun carries an
 * end-of-band run across calls, so blocks inside a run skip symbol decoding and only read
 * correction bits.
 */
namespace ColorConversion
{
    using Vintasoft.Imaging.Codecs.ImageFiles.Jpeg;

    internal partial class ProgressiveAcRefiner
    {
        private int[] coefficientBuffer;
        private int endOfBandRun;
        private BitReader bitReader;
        private int blockIndex;

        internal ProgressiveAcRefiner()
        {
        }

        private void RefineAcCoefficients(HuffmanTable table, short[] coefficients, JpegComponentInfo component, int offset, int spectralStart, int spectralEnd, int bitPosition)
        {
            // For bitPosition 2, a new coefficient is +4 or -4, and a correction adds 4 away from
            // zero.
            int positiveBit = 1 << bitPosition;
            int negativeBit = -1 << bitPosition;
            int index = spectralStart;
            if (this.endOfBandRun == 0)
            {
                // Builds the table's lookup on first use, when it has no code lengths yet.
                if (table.GetCodeLengths() == null)
                {
                    table.BuildLookup();
                }
                while (index <= spectralEnd)
                {
                    int symbol = this.bitReader.DecodeValue(table);
                    // The high nibble is a zero run and the low nibble a size, which must be 0 or
                    // 1; any other size throws.
                    int zeroRun = symbol >> 4;
                    int value = symbol & 15;
                    if (value == 1)
                    {
                        if (this.bitReader.ReadBit() == 1)
                        {
                            value = positiveBit;
                        }
                        else
                        {
                            value = negativeBit;
                        }
                    }
                    else if (value == 0)
                    {
                        if (zeroRun != 15)
                        {
                            // End-of-band run: symbol 0x20 gives 4 plus two extra bits, so extra
                            // bits of 3 make 7 blocks, counting this one. Run 15 with size 0 is
                            // not an end of band but a skip over 16 zero coefficients.
                            this.endOfBandRun = 1 << zeroRun;
                            if (zeroRun > 0)
                            {
                                this.endOfBandRun += this.bitReader.ReadBits(zeroRun);
                            }
                            break;
                        }
                    }
                    else
                    {
                        throw new JpegFileException();
                    }
                    // Walks forward refining nonzero coefficients, which do not count toward the
                    // run. Each zero coefficient uses up one of zeroRun, and once the run is
                    // exhausted, index rests on the zero position that receives the new value.
                    // With symbol 0x21, two zeros are passed and the third receives the
                    // coefficient.
                    do
                    {
                        if (coefficients[offset + index] != 0)
                        {
                            if ((this.bitReader.ReadBit() == 1) && ((coefficients[offset + index] & positiveBit) == 0))
                            {
                                if (coefficients[offset + index] >= 0)
                                {
                                    coefficients[offset + index] = (short) (coefficients[offset + index] + positiveBit);
                                }
                                else
                                {
                                    coefficients[offset + index] = (short) (coefficients[offset + index] + negativeBit);
                                }
                            }
                        }
                        else if (--zeroRun < 0)
                        {
                            break;
                        }
                        index++;
                    }
                    while (index <= spectralEnd);
                    if ((value != 0) && (index < 0x40))
                    {
                        coefficients[offset + index] = (short) value;
                    }
                    index++;
                }
            }
            // Runs both for blocks inside an earlier run and for the rest of a block that just
            // read an end-of-band symbol; each call uses up one block of the run.
            if (this.endOfBandRun > 0)
            {
                while (index <= spectralEnd)
                {
                    if ((coefficients[offset + index] != 0) && (this.bitReader.ReadBit() == 1) && ((coefficients[offset + index] & positiveBit) == 0))
                    {
                        if (coefficients[offset + index] >= 0)
                        {
                            coefficients[offset + index] = (short) (coefficients[offset + index] + positiveBit);
                        }
                        else
                        {
                            coefficients[offset + index] = (short) (coefficients[offset + index] + negativeBit);
                        }
                    }
                    index++;
                }
                this.endOfBandRun--;
            }
        }
    }
}
