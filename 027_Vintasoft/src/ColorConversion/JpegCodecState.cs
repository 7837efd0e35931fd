/*
 * Groups the quantization table set, Huffman table set and Huffman tables of a codec; the copy
 * constructor takes over all three table fields from another state.
 */
namespace ColorConversion
{
    class JpegCodecState
    {
        private QuantizationTableSet _quantizationTables = new QuantizationTableSet();
        private HuffmanTableSet _huffmanTableSet = new HuffmanTableSet();
        private HuffmanTables _huffmanTables = new HuffmanTables();

        internal JpegCodecState() { }

        internal JpegCodecState(JpegCodecState values)
        {
            _quantizationTables = values._quantizationTables;
            _huffmanTableSet = values._huffmanTableSet;
            _huffmanTables = values._huffmanTables;
        }
    }
}
