namespace ColorConversion
{
    /// <summary>
    /// One quantization table of a DQT segment: its precision (0 = 8-bit, 1 = 16-bit values),
    /// its destination identifier (0 to 3) and its 64 values in zigzag order.
    /// </summary>
    internal class QuantizationTable
    {
        private byte precision;

        private byte tableId;

        private ushort[] values;

        internal byte GetPrecision()
        {
            return precision;
        }

        internal void SetPrecision(byte value)
        {
            precision = value;
        }

        internal byte GetTableId()
        {
            return tableId;
        }

        internal void SetTableId(byte value)
        {
            tableId = value;
        }

        internal ushort[] GetValues()
        {
            return values;
        }

        internal void SetValues(ushort[] value)
        {
            values = value;
        }
    }
}
