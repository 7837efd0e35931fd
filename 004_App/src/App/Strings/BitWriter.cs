/*
 * Collects output bytes in a fixed-size array, written at end and drained from start. Bit fields
 * are packed least-significant first into a 32-bit buffer, which spills two bytes whenever 16 or
 * more bits are pending. Multi-byte integers go out little-endian except in WriteUInt16BigEndian.
 * Byte writes bypass the bit buffer, so pending bits must be flushed before them to keep the
 * order.
 */
using System;

namespace App.Strings
{
	internal class BitWriter
	{
		private byte[] buffer;

		private int start;

		private int end;

		private uint bitBuffer;

		private int bitCount;

		internal BitWriter() : this(4096)
		{
		}

		internal BitWriter(int size)
		{
			buffer = new byte[size];
		}

		internal void Reset()
		{
			start = (end = (bitCount = 0));
		}

		internal void WriteByte(int value)
		{
			buffer[end++] = (byte)value;
		}

		internal void WriteUInt16(int value)
		{
			buffer[end++] = (byte)value;
			buffer[end++] = (byte)(value >> 8);
		}

		internal void WriteUInt32(int value)
		{
			buffer[end++] = (byte)value;
			buffer[end++] = (byte)(value >> 8);
			buffer[end++] = (byte)(value >> 16);
			buffer[end++] = (byte)(value >> 24);
		}

		internal void WriteBytes(byte[] data, int offset, int length)
		{
			Array.Copy(data, offset, buffer, end, length);
			end += length;
		}

		internal int BitCount()
		{
			return bitCount;
		}

		internal void FlushBits()
		{
			if (bitCount > 0)
			{
				buffer[end++] = (byte)bitBuffer;
				if (bitCount > 8)
				{
					buffer[end++] = (byte)(bitBuffer >> 8);
				}
			}
			bitBuffer = 0u;
			bitCount = 0;
		}

		internal void WriteBits(int value, int count)
		{
			// value must fit in count bits, or its extra high bits are ORed into positions that
			// later writes also use; e.g. 12 pending bits plus a 6-bit write make 18, so two bytes
			// go out and 2 bits stay.
			bitBuffer |= (uint)(value << bitCount);
			bitCount += count;
			if (bitCount >= 16)
			{
				buffer[end++] = (byte)bitBuffer;
				buffer[end++] = (byte)(bitBuffer >> 8);
				bitBuffer >>= 16;
				bitCount -= 16;
			}
		}

		internal void WriteUInt16BigEndian(int value)
		{
			buffer[end++] = (byte)(value >> 8);
			buffer[end++] = (byte)value;
		}

		internal bool IsEmpty()
		{
			return end == 0;
		}

		internal int ReadBytes(byte[] output, int offset, int length)
		{
			if (bitCount >= 8)
			{
				buffer[end++] = (byte)bitBuffer;
				bitBuffer >>= 8;
				bitCount -= 8;
			}
			// A request larger than what is buffered returns everything there is and rewinds both
			// positions to 0.
			if (length > end - start)
			{
				length = end - start;
				Array.Copy(buffer, start, output, offset, length);
				start = 0;
				end = 0;
			}
			else
			{
				Array.Copy(buffer, start, output, offset, length);
				start += length;
			}
			return length;
		}

		internal byte[] ToArray()
		{
			byte[] result = new byte[end - start];
			Array.Copy(buffer, start, result, 0, result.Length);
			start = 0;
			end = 0;
			return result;
		}
	}
}
