namespace ColorConversion
{
    internal partial class ProgressiveAcRefiner
    {
        /// <summary>
        /// Refines the AC coefficients spectralStart to spectralEnd of one block (zigzag order,
        /// starting at offset) by one bit at bitPosition, reading from reader; the end-of-band run
        /// carries on from the block before.
        /// </summary>
        internal void RefineBlock(BitReader reader, HuffmanTable table, short[] coefficients, JpegComponentInfo component, int offset, int spectralStart, int spectralEnd, int bitPosition)
        {
            this.bitReader = reader;
            this.RefineAcCoefficients(table, coefficients, component, offset, spectralStart, spectralEnd, bitPosition);
        }

        /// <summary>
        /// Ends the end-of-band run, as a restart marker does (ITU-T T.81, G.1.2.2).
        /// </summary>
        internal void Restart()
        {
            this.endOfBandRun = 0;
        }
    }
}
