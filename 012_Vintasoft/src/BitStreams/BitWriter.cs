/*
 * Packs bit fields into a 32-bit buffer, most significant bit first, and writes each full buffer
 * to the stream as four bytes, high byte first. Finish writes any partial buffer padded with zero
 * bits and may be called only once.
 */
using System;
using System.IO;

namespace BitStreams {
	internal class BitWriter {
		private uint buffer;
		/// <summary>
		/// Index of the next free bit; 31 means the buffer is empty.
		/// </summary>
		private byte bitPosition;

		// Represents the output stream.
		private Stream stream;

		private bool finished;

		internal BitWriter(Stream output) {
			stream = output;
			buffer = 0u;
			bitPosition = 31;
		}

		// Terminate writing to stream
		internal void Finish() {
			if (finished) {
				throw new InvalidOperationException();
			}
			if (bitPosition != 31) {
				stream.WriteByte((byte)(buffer >> 24));
				stream.WriteByte((byte)(buffer >> 16));
				stream.WriteByte((byte)(buffer >> 8));
				stream.WriteByte((byte)buffer);
			}
			stream.Flush();
			finished = true;
		}

		// Write the value of length amount of bits
		internal void WriteBits(int value, byte bitCount) {
			while (true) {
				// Example: with 2 bits free (bitPosition 1), writing 5 bits puts the top 2 in the
				// buffer and flushes it, then shifts the value left by 29 so that its low 3 bits
				// land at bits 31–29.
				int shift = bitCount - 1 - bitPosition;
				if (shift < 0) {
					buffer |= (uint)(value << -shift);
				} else {
					buffer |= (uint)(value >> shift);
				}
				if (bitPosition >= bitCount) {
					bitPosition -= bitCount;
					return;
				}
				stream.WriteByte((byte)(buffer >> 24));
				stream.WriteByte((byte)(buffer >> 16));
				stream.WriteByte((byte)(buffer >> 8));
				stream.WriteByte((byte)buffer);
				buffer = 0u;
				if (bitPosition + 1 == bitCount) {
					bitPosition = 31;
					break;
				}
				bitCount -= (byte)(bitPosition + 1);
				bitPosition = 31;
			}
		}
	}
}
