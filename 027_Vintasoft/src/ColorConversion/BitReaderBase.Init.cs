namespace ColorConversion
{
    internal abstract partial class BitReaderBase
    {
        /// <summary>
        /// Starts reading at the specified offset: the first four bytes go to the bit buffer,
        /// most significant bit first.
        /// </summary>
        private void csq(byte[] data, int offset)
        {
            this.data = data;
            this.dataLength = data.Length;
            this.bitBuffer = 0;
            for (int i = 0; i < 4; i++)
            {
                this.bitBuffer <<= 8;
                if (offset + i < data.Length)
                    this.bitBuffer |= data[offset + i];
            }
            this.bytePos = offset + 4;
            this.bitCount = 8;
        }

        /// <summary>
        /// Reads the specified number of bits (1 to 31), most significant bit first.
        /// </summary>
        internal uint ReadBits(int count)
        {
            uint value = this.bitBuffer >> (32 - count);
            this.ShiftBits(count);
            return value;
        }
    }
}
