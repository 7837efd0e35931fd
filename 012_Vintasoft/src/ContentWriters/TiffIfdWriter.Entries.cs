namespace ContentWriters
{
    internal partial class TiffIfdWriter
    {
        /// <summary>
        /// Writes one 12-byte directory entry. A single Short is stored in the first two bytes of
        /// the value field; any other value is a 32-bit value or the offset of the values.
        /// </summary>
        internal void WriteEntry(TiffTag tag, TiffFieldType type, uint count, uint value)
        {
            _stream.WriteUShort((ushort)tag);
            _stream.WriteUShort((ushort)type);
            _stream.WriteUInt(count);
            if (type == TiffFieldType.Short && count == 1)
            {
                _stream.WriteUShort((ushort)value);
                _stream.WriteUShort(0);
            }
            else
            {
                _stream.WriteUInt(value);
            }
        }
    }
}
