/*
 * Base for readers that take bits from a byte array through a 32-bit buffer. Subclasses decide how
 * ConsumeBits, AlignToByte and ShiftBits move the buffer, and the shared fields hold the read
 * position.
 */
using System.Runtime.CompilerServices;
using Vintasoft.Imaging;

namespace ColorConversion
{
	internal abstract partial class BitReaderBase
	{
		internal BitReaderBase(byte[] data, int offset)
		{
			this.LoadData(data, offset);
		}

		[SpecialName]
		internal int GetBytePosition()
		{
			// Four bytes are taken off bytePos, and a byte with only 1..7 of its bits still to
			// load counts as one more. So bytePos 10 with bitCount 3 gives 7.
			int position = this.bytePos - 4;
			int partialByte;
			if (this.bitCount <= 0 || this.bitCount == 8)
			{
				partialByte = 0;
			}
			else
			{
				partialByte = 1;
			}
			return position + partialByte;
		}

		internal abstract void ConsumeBits(int count);

		internal abstract void AlignToByte();

		internal abstract void ShiftBits(int count);

		internal void AlignBits()
		{
			// bitCount is the number of bits of the current byte not yet in the buffer. Shifting
			// by exactly that many reaches a byte boundary; at 8 the reader is already on one.
			if (this.bitCount < 8)
			{
				this.ShiftBits(this.bitCount);
			}
		}

		internal byte[] data;

		internal int dataLength;

		internal int bytePos;

		internal int bitCount;

		internal uint bitBuffer;
	}
}
