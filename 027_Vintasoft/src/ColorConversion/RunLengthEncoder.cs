/*
 * Writes one row at a time as run-length data in the count-byte form RunLengthDecoder reads. Each
 * row is padded with zero bytes up to bytesPerLine.
 */
using System.IO;

namespace ColorConversion
{
	internal class RunLengthEncoder
	{
		internal RunLengthEncoder(Stream stream, int bytesPerLine)
		{
			this.stream = stream;
			this.bytesPerLine = bytesPerLine;
		}

		internal void EncodeRow(byte[] row, int length)
		{
			byte count = 0;
			byte value = 0;
			for (int i = 0; i < length; i++)
			{
				count = 1;
				value = row[i];
				while (i + 1 < length && count < 63 && value == row[i + 1])
				{
					count += 1;
					i++;
				}
				// Runs are capped at 63. A single byte of 192 or more also needs a count byte, or
				// it would be read as a count: the row 5,5,5,200 becomes C3 05 C1 C8.
				if (count > 1 || value >= 192)
				{
					this.stream.WriteByte((byte)(count | 192));
				}
				this.stream.WriteByte(value);
			}
			// A shortfall of one is written as a bare zero byte; a longer one becomes a run of
			// zeros.
			if (length < this.bytesPerLine)
			{
				count = (byte)(this.bytesPerLine - length);
				if (count > 1)
				{
					this.stream.WriteByte((byte)(192 | count));
				}
				this.stream.WriteByte(0);
			}
		}

		private Stream stream;

		private int bytesPerLine;
	}
}
