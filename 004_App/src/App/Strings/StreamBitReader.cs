/*
 * Wraps a Stream with a 32-bit bit buffer, a four-byte scratch array and a finished flag; bitCount
 * starts at 31.
 */
using System.IO;

namespace App.Strings
{
	internal sealed class StreamBitReader
	{
		private uint bitBuffer;

		private int bitCount;

		private Stream stream;

		private bool finished;

		private byte[] byteBuffer = new byte[4];

		internal StreamBitReader(Stream source)
		{
			stream = source;
			bitBuffer = 0u;
			bitCount = 31;
		}
	}
}
