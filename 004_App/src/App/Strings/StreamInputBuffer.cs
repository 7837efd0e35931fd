/*
 * Wraps a stream with a read buffer of at least 1024 bytes, so a requested size of 100 becomes
 * 1024. activeBuffer starts as that same array.
 */
using System.IO;

namespace App.Strings
{
	internal class StreamInputBuffer
	{
		private int bufferPosition;

		private byte[] buffer;

		private int bufferLength;

		private byte[] activeBuffer;

		private int streamPosition;

		private Stream stream;

		internal StreamInputBuffer(Stream stream, int bufferSize)
		{
			this.stream = stream;
			if (bufferSize < 1024)
			{
				bufferSize = 1024;
			}
			this.buffer = new byte[bufferSize];
			this.activeBuffer = this.buffer;
		}
	}
}
