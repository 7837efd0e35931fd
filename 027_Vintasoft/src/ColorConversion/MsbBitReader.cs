/*
 * Reads bits most significant first. ShiftBits moves the 32-bit buffer left and refills the freed
 * low bits from the data, and both consuming and aligning reduce to it.
 */
namespace ColorConversion
{
	internal sealed class MsbBitReader : BitReaderBase
	{
		internal MsbBitReader(byte[] data, int offset) : base(data, offset)
		{
		}

		internal override void ConsumeBits(int count)
		{
			this.ShiftBits(count);
		}

		internal override void AlignToByte()
		{
			this.AlignBits();
		}

		internal override void ShiftBits(int count)
		{
			this.bitBuffer <<= count;
			// A shift longer than the bits left in the current byte runs through whole bytes. With
			// bitCount 3 and count 12 it takes the last 3 bits of this byte, then a full byte,
			// then the top bit of the next byte, leaving bitCount 7.
			if (count > this.bitCount)
			{
				this.bitCount -= count;
				do
				{
					// Earlier bits of the same byte are already in the buffer at these positions,
					// so ORing in the whole byte writes them again unchanged.
					this.bitBuffer |= (uint)this.data[this.bytePos] << -this.bitCount;
					this.bytePos++;
					this.bitCount += 8;
				}
				while (this.bitCount < 0);
				if (this.bitCount == 0)
				{
					this.bitBuffer |= this.data[this.bytePos];
					this.bytePos++;
					this.bitCount = 8;
					return;
				}
				this.bitBuffer |= (uint)this.data[this.bytePos] >> this.bitCount;
				return;
			}
			else
			{
				if (count < this.bitCount)
				{
					this.bitCount -= count;
					this.bitBuffer |= (uint)this.data[this.bytePos] >> this.bitCount;
					return;
				}
				this.bitBuffer |= this.data[this.bytePos];
				this.bitCount = 8;
				this.bytePos++;
			}
		}
	}
}
