/*
 * Reads a byte array as a bit stream through three readers that share identical ConsumeBits logic
 * and differ only in how each byte is fetched or set up. Each call shifts the cjk accumulator left
 * by count and refills its low bits from cjg, using cji as the byte index, cjj as the unread bits
 * in that byte and cjh as the end.
 */
namespace App.Text {
	internal sealed class DecodedByteBitReader : BitReaderBase {
		internal DecodedByteBitReader(byte[] data, int length) : base(data, length) {
		}
		/// <summary>
		/// Each byte passes through dnz before use, unlike the other two readers.
		/// </summary>
		private uint CurrentByte() {
			return dnz(cjg[cji]);
		}
		internal override void ConsumeBits(int count) {
			// Once cji reaches cjh no bits are added, so the shifted-in low bits stay zero.
			cjk <<= count;
			if (cji >= cjh) {
				return;
			}
			if (count < cjj) {
				cjj -= count;
				cjk |= CurrentByte() >> cjj;
				return;
			}
			if (count == cjj) {
				cjk |= CurrentByte();
				cji++;
				cjj = 8;
				return;
			}
			// With 3 bits left and count 5, cjj becomes -2: the byte is shifted left 2, cjj
			// becomes 6, and the next byte's top 2 bits fill the rest.
			cjj -= count;
			while (true) {
				cjk |= CurrentByte() << -cjj;
				cji++;
				if (cji >= cjh) {
					return;
				}
				cjj += 8;
				if (cjj >= 0) {
					break;
				}
			}
			// Zero means the byte was used exactly, so advance and reset to 8.
			if (cjj == 0) {
				cjk |= CurrentByte();
				cji++;
				cjj = 8;
			} else {
				cjk |= CurrentByte() >> cjj;
			}
		}
	}
	internal sealed class ByteBitReader : BitReaderBase {
		internal ByteBitReader(byte[] data, int length) : base(data, length) {
		}
		private uint CurrentByte() {
			return cjg[cji];
		}
		internal override void ConsumeBits(int count) {
			cjk <<= count;
			if (cji >= cjh) {
				return;
			}
			if (count < cjj) {
				cjj -= count;
				cjk |= CurrentByte() >> cjj;
				return;
			}
			if (count == cjj) {
				cjk |= CurrentByte();
				cji++;
				cjj = 8;
				return;
			}
			cjj -= count;
			while (true) {
				cjk |= CurrentByte() << -cjj;
				cji++;
				if (cji >= cjh) {
					return;
				}
				cjj += 8;
				if (cjj >= 0) {
					break;
				}
			}
			if (cjj == 0) {
				cjk |= CurrentByte();
				cji++;
				cjj = 8;
			} else {
				cjk |= CurrentByte() >> cjj;
			}
		}
	}
	internal sealed class OffsetBitReader : BitReaderBase {
		private int offset;
		/// <summary>
		/// The whole array length becomes the end limit; offset is stored separately.
		/// </summary>
		internal OffsetBitReader(byte[] data, int offset) : base(data, data.Length) {
			this.offset = offset;
			__n55b45e6f2076978877995630();
		}
		private uint CurrentByte() {
			return cjg[cji];
		}
		internal override void ConsumeBits(int count) {
			cjk <<= count;
			if (cji >= cjh) {
				return;
			}
			if (count < cjj) {
				cjj -= count;
				cjk |= CurrentByte() >> cjj;
				return;
			}
			if (count == cjj) {
				cjk |= CurrentByte();
				cji++;
				cjj = 8;
				return;
			}
			cjj -= count;
			while (true) {
				cjk |= CurrentByte() << -cjj;
				cji++;
				if (cji >= cjh) {
					return;
				}
				cjj += 8;
				if (cjj >= 0) {
					break;
				}
			}
			if (cjj == 0) {
				cjk |= CurrentByte();
				cji++;
				cjj = 8;
			} else {
				cjk |= CurrentByte() >> cjj;
			}
		}
	}
}
