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
			// When the skip stays inside the current byte, the skipped bits are taken from the
			// existing buffer byte, so the old contents are kept.
			if (this.csv + bitsCount < 8 && this.cst < this.css.Length)
			{
				this.csu <<= bitsCount;
				this.csu |= (uint)(this.css[this.cst] >> 8 - (this.csv + bitsCount)) & ~(255 << bitsCount);
				this.csv += bitsCount;
				return;
			}
			this.Flush();
			// Otherwise the partial byte is flushed and whole bytes are skipped; starting at bit
			// 3, a skip of 13 leaves 8 bits, moves ahead 2 bytes and lands at bit 0.
			int remainingBits = bitsCount - (8 - this.csv);
			this.cst += remainingBits / 8 + 1;
			this.csv = remainingBits % 8;
			if (this.csv > 0 && this.cst < this.css.Length)
			{
				this.csu = (long)(this.css[this.cst] >> 8 - this.csv);
				return;
			}
			this.csv = 0;
			this.csu = 0L;
		}

		public override void Flush()
		{
			// Only the low csv bits are written into the top of the current byte, and its
			// remaining low bits are kept.
			if (!this.csx && this.csv > 0)
			{
				this.csu &= ~(-1L << this.csv);
				this.css[this.cst] = (byte)(this.css[this.cst] & 255 >> this.csv);
				this.css[this.cst] |= (byte)(this.csu << 8 - this.csv);
				this.csx = true;
			}
		}
	}
}
