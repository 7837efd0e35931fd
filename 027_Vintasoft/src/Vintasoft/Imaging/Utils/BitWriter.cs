/*
 * Writes bits into an existing byte array and can skip bits without disturbing them. ShiftForward
 * moves the write position in one of two ways. Within the current byte it reloads the skipped bits
 * into the pending bits. Past the current byte it flushes, then loads the leading bits of the
 * target byte, so a later Flush writes back the bits that were already there.
 */
using System;
using ColorConversion;

namespace Vintasoft.Imaging.Utils
{
	public class BitWriter : SimpleBitWriter
	{
		public BitWriter(byte[] buffer) : this(buffer, 0)
		{
		}

		public BitWriter(byte[] buffer, int offset) : base(buffer, offset)
		{
		}

		public void ShiftForward(int bitsCount)
		{
			if (bitsCount < 0)
			{
				throw new ArgumentException(StringTable.lxk());
			}
			if (bitsCount == 0)
			{
				return;
			}
			// Within the current byte, the skipped bits are copied from the buffer into the low
			// end of the pending bits, so the next Flush writes them back unchanged.
			if (this._pendingBitCount + bitsCount < 8 && this._byteIndex < this._buffer.Length)
			{
				this._pendingBits <<= bitsCount;
				this._pendingBits |= (uint)(this._buffer[this._byteIndex] >> 8 - (this._pendingBitCount + bitsCount)) & ~(255 << bitsCount);
				this._pendingBitCount += bitsCount;
				return;
			}
			this.Flush();
			// remainingBits counts the bits past the end of the current byte. With 3 pending and
			// bitsCount 14 it is 9, which moves two bytes on with 1 bit pending.
			int remainingBits = bitsCount - (8 - this._pendingBitCount);
			this._byteIndex += remainingBits / 8 + 1;
			this._pendingBitCount = remainingBits % 8;
			if (this._pendingBitCount > 0 && this._byteIndex < this._buffer.Length)
			{
				// The leading bits of the new byte become the pending bits, so Flush keeps them.
				this._pendingBits = this._buffer[this._byteIndex] >> 8 - this._pendingBitCount;
				return;
			}
			this._pendingBitCount = 0;
			this._pendingBits = 0L;
		}

		public override void Flush()
		{
			// Only the low _pendingBitCount bits are written into the top of the current byte, and its
			// remaining low bits are kept.
			if (!this._isFlushed && this._pendingBitCount > 0)
			{
				// With 3 pending bits 101, the byte keeps its low five bits and gets 101 on top.
				// Nothing is written when no bits are pending or the byte was already flushed.
				this._pendingBits &= ~(-1L << this._pendingBitCount);
				this._buffer[this._byteIndex] = (byte)(this._buffer[this._byteIndex] & 255 >> this._pendingBitCount);
				this._buffer[this._byteIndex] |= (byte)(this._pendingBits << 8 - this._pendingBitCount);
				this._isFlushed = true;
			}
		}
	}
}
