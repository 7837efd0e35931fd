namespace ColorConversion
{
    /// <summary>
    /// One Huffman table specification of a DHT segment: table class (0 = DC, 1 = AC),
    /// destination identifier, the 16 counts of codes of each length 1 to 16 and the symbol values.
    /// </summary>
    internal class SegmentReader
    {
        private BinaryFlag tableClass;

        private byte tableId;

        private byte[] codeCounts = new byte[16];

        private byte[] codeValues;

        internal SegmentReader(BinaryFlag tableClass, byte tableId)
        {
            this.tableClass = tableClass;
            this.tableId = tableId;
        }

        internal BinaryFlag GetTableClass()
        {
            return tableClass;
        }

        internal byte GetTableId()
        {
            return tableId;
        }

        internal byte[] GetCodeCounts()
        {
            return codeCounts;
        }

        internal byte[] GetCodeValues()
        {
            return codeValues;
        }

        internal void SetCodeValues(byte[] value)
        {
            codeValues = value;
        }
    }
}
