namespace ColorConversion
{
    internal abstract partial class BitReaderBase
    {
        /// <summary>
        /// Starts reading at the first byte: the first four bytes go to the bit buffer,
        /// most significant bit first.
        /// </summary>
        private void LoadData(byte[] data, int length)
        {
            // every caller hands its data with the length to read from index 0; the reader fetches
            // up to 4 bytes ahead of the current bit, so it reads from a copy with a zero tail
            this.data = new byte[length + 8];
            System.Array.Copy(data, this.data, length);
            this.dataLength = length;
            this.bitBuffer = 0;
            for (int i = 0; i < 4; i++)
            {
                this.bitBuffer <<= 8;
                this.bitBuffer |= this.data[i];
            }
            this.bytePos = 4;
            this.bitCount = 8;
        }

        internal uint ReadBits(int count)
        {
            uint value = this.bitBuffer >> (32 - count);
            this.ShiftBits(count);
            return value;
        }
    }
}
