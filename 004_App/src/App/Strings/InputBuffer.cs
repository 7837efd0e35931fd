/*
 * Holds a byte buffer with start and end positions plus a pending bit buffer and bit count.
 */
namespace App.Strings
{
	internal partial class InputBuffer
	{
		private byte[] buffer;

		private int start;

		private int end;

		private uint bitBuffer;

		private int bitCount;

		internal InputBuffer()
		{
		}
	}
}
