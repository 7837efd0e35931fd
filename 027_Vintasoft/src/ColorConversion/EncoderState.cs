/*
 * Sets up encoder buffers: an output buffer, a deflate encoder at the given level, and a scanline
 * buffer sized to a whole number of rows per block.
 */
using System;
using System.Collections.Generic;
using Vintasoft.Imaging.Codecs.Encoders;

namespace ColorConversion
{
	internal class EncoderState
	{
		private DeflateEncoder deflateEncoder;

		private PngFilterMethod filterMethod;

		private byte[] outputBuffer;

		private int outputPosition;

		private byte[] scanlineBuffer;

		private int scanlinePosition;

		private byte[] filteredBuffer;

		private byte[] sourceData;

		private int rowLength;

		private int bytesPerPixel;

		private List<GenericChunk> chunks = new List<GenericChunk>();

		internal EncoderState(int rowLength, int rowCount, int bytesPerPixel, byte[] sourceData, PngFilterMethod filterMethod, int compressionLevel, int outputBufferSize, int maxBlockCount, int blockSize)
		{
			this.rowLength = rowLength;
			this.bytesPerPixel = bytesPerPixel;
			this.sourceData = sourceData;
			this.filterMethod = filterMethod;
			this.deflateEncoder = new DeflateEncoder(compressionLevel);
			this.outputBuffer = new byte[outputBufferSize];
			this.outputPosition = 0;
			// Block count is total bytes divided by blockSize, kept between 1 and maxBlockCount;
			// e.g. rowLength 100, rowCount 50, blockSize 1000 and maxBlockCount 4 give 4, then 12
			// rows of 101 bytes, so 1212.
			int blockCount = Math.Max(1, Math.Min(maxBlockCount, rowLength * rowCount / blockSize));
			blockSize = Math.Min(rowCount / blockCount * (rowLength + 1), (rowLength + 1) * rowCount);
			if (blockSize == 0)
			{
				blockSize = rowLength + 1;
			}
			if (this.filterMethod == PngFilterMethod.None)
			{
				this.scanlineBuffer = new byte[blockSize];
				this.scanlinePosition = 0;
				return;
			}
			// Filtered output gets one extra leading row and writing starts after it, leaving room
			// for the previous row that filters read.
			this.scanlineBuffer = new byte[blockSize + (rowLength + 1)];
			this.filteredBuffer = new byte[this.scanlineBuffer.Length];
			this.scanlinePosition = this.rowLength + 1;
		}
	}
}
