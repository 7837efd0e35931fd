/*
 * Decodes run-length data held in a byte range of a stream into caller arrays, reading through an
 * 8 KB buffer. A byte with both top bits set gives a repeat count, in its low six bits, for the
 * byte that follows it; any other byte is copied as is.
 */
using System;
using System.IO;

namespace ColorConversion
{
	internal class RunLengthDecoder
	{
		internal RunLengthDecoder(Stream stream, long offset, long length)
		{
			this.stream = stream;
			this.offset = offset;
			this.length = length;
			this.buffer = new byte[8192];
			this.bufferPosition = 0;
			this.bufferLength = 0;
			this.endPosition = this.offset + this.length;
			this.stream.Position = this.offset;
		}

		/// <summary>
		/// Fills destination from destinationIndex up to destinationEnd and advances the caller's
		/// index. Returns true when the input range runs out first and false when the span is full.
		/// A run longer than the space left is cut short, and its remainder is not carried into the
		/// next call.
		/// </summary>
		internal bool DecodeRuns(byte[] destination, ref int destinationIndex, int destinationEnd)
		{
			while (destinationIndex < destinationEnd)
			{
				// Refilling whenever fewer than two bytes remain keeps a count byte and its value
				// in the same buffer.
				if (this.bufferPosition + 2 > this.bufferLength && !this.FillBuffer())
				{
					return true;
				}
				byte value = this.buffer[this.bufferPosition++];
				if ((value & 192) == 192)
				{
					int count = Math.Min(value & 63, destinationEnd - destinationIndex);
					value = this.buffer[this.bufferPosition++];
					for (int i = 0; i < count; i++)
					{
						destination[destinationIndex++] = value;
					}
				}
				else
				{
					destination[destinationIndex++] = value;
				}
			}
			return false;
		}

		private bool FillBuffer()
		{
			// Rewinding by the unread bytes makes them the start of the new buffer. The read is
			// capped at the end of the range.
			this.stream.Position -= this.bufferLength - this.bufferPosition;
			this.bufferLength = (int)Math.Min(8192L, this.endPosition - this.stream.Position);
			this.stream.Read(this.buffer, 0, this.bufferLength);
			this.bufferPosition = 0;
			return this.bufferLength > 0;
		}

		private const int BufferSize = 8192;

		private Stream stream;

		private long offset;

		private long length;

		private byte[] buffer;

		private int bufferPosition;

		private int bufferLength;

		private long endPosition;
	}
}
