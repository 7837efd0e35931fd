/*
 * Keeps a 32768-byte circular window in which writePos wraps by masking and filled counts bytes
 * written but not yet copied out. Single bytes, back-reference copies and bulk reads from an
 * InputBuffer add to filled, and CopyOut removes the oldest pending bytes.
 */
using System;

namespace App.Strings
{
	internal class SlidingWindow
	{
		private const int WindowSize = 32768;

		private const int WindowMask = 32767;

		private byte[] window = new byte[32768];

		private int writePos;

		private int filled;

		internal void WriteByte(int value)
		{
			filled++;
			window[writePos++] = (byte)value;
			writePos &= WindowMask;
		}

		private void CopyWrapped(int source, int length)
		{
			while (length-- > 0)
			{
				window[writePos++] = window[source++];
				writePos &= WindowMask;
				source &= WindowMask;
			}
		}

		internal void CopyMatch(int length, int distance)
		{
			filled += length;
			int source = writePos - distance & WindowMask;
			// Copies that wrap at either end go byte by byte. Otherwise non-overlapping copies use
			// Array.Copy, and overlapping ones copy forward so that distance 1 and length 5 repeat
			// the last byte five times. writePos needs no mask here because it started below
			// limit.
			int limit = WindowSize - length;
			if (source > limit || writePos >= limit)
			{
				this.CopyWrapped(source, length);
			}
			else if (length <= distance)
			{
				Array.Copy(window, source, window, writePos, length);
				writePos += length;
			}
			else
			{
				while (length-- > 0)
				{
					window[writePos++] = window[source++];
				}
			}
		}

		internal int FillFromSource(InputBuffer source, int length)
		{
			// The amount is capped by free space and by source.cax(). The copy is split at the
			// window end, and the second part is tried only if the first was complete.
			length = Math.Min(Math.Min(length, WindowSize - filled), source.cax());
			int copied;
			int tail = WindowSize - writePos;
			if (length > tail)
			{
				copied = source.cba(window, writePos, tail);
				if (copied == tail)
				{
					copied += source.cba(window, 0, length - tail);
				}
			}
			else
			{
				copied = source.cba(window, writePos, length);
			}
			writePos = (writePos + copied & WindowMask);
			filled += copied;
			return copied;
		}

		internal int GetFreeSpace()
		{
			return WindowSize - filled;
		}

		internal int GetAvailableBytes()
		{
			return filled;
		}

		/// <summary>
		/// Copies the oldest pending bytes; e.g. writePos 100 with 300 pending yields
		/// window[32568..32767] followed by window[0..99].
		/// </summary>
		internal int CopyOut(byte[] output, int offset, int length)
		{
			int end = writePos;
			if (length > filled)
			{
				length = filled;
			}
			else
			{
				end = (writePos - filled + length & WindowMask);
			}
			int count = length;
			int wrapped = length - end;
			if (wrapped > 0)
			{
				Array.Copy(window, WindowSize - wrapped, output, offset, wrapped);
				offset += wrapped;
				length = end;
			}
			Array.Copy(window, end - length, output, offset, length);
			filled -= count;
			return count;
		}
	}
}
