/*
 * Base for readers that hold the upcoming bits of a byte array in a 32-bit frame; subclasses
 * define Reset and both consume operations.
 */
namespace App.Strings
{
	internal abstract partial class BitReader
	{
		protected byte[] _input;

		protected int _inputLen;

		protected int _bytePos;

		protected int _bitRest;

		protected uint _frame;

		internal abstract void Reset();

		internal abstract void ConsumeBits(int count);

		internal abstract void ConsumeBitsSafe(int count);

		protected BitReader(byte[] input, int length)
		{
			this.bya(input, length);
		}
	}
}
