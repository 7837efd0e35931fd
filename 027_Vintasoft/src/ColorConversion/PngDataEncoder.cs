/*
 * Prepares deflate compression of the whole data array and sizes an output buffer to one block of
 * whole rows plus one extra row.
 */
using System;

namespace ColorConversion
{
	internal class PngDataEncoder
	{
		private ZlibDeflater deflater;

		private int position;

		private int stride;

		private int rowCount;

		private int bytesPerPixel;

		private int rowsPerBlock;

		private byte[] outputBuffer;

		internal PngDataEncoder(byte[] data, int bytesPerPixel, int rowLength, int rowCount, int maxBlockCount, int blockSize)
		{
			this.bytesPerPixel = bytesPerPixel;
			// Row length grows by one byte for the per-row filter type; e.g. 99 becomes a stride
			// of 100.
			rowLength++;
			this.stride = rowLength;
			this.rowCount = rowCount;
			int blockCount = Math.Max(1, Math.Min(maxBlockCount, rowLength * rowCount / blockSize));
			int bufferSize = Math.Min(rowCount / blockCount * rowLength, rowLength * rowCount);
			if (bufferSize == 0)
			{
				bufferSize = rowLength;
			}
			// Rows per block come from the buffer size before the extra row is added.
			this.rowsPerBlock = bufferSize / rowLength;
			bufferSize += rowLength;
			this.outputBuffer = new byte[bufferSize];
			this.deflater = new ZlibDeflater();
			this.deflater.SetInput(data, 0, data.Length);
		}

		internal byte[] OutputBuffer()
		{
			return this.outputBuffer;
		}
	}
}
