/*
 * Base for bit sources over a byte array, with position, remaining-bit, byte-count and frame
 * fields; subclasses define Reset and both consume operations.
 */
namespace App.Strings
{
	internal abstract partial class BitSource
	{
		protected byte[] _source;

		protected int _bytePos;

		protected int _bitRest;

		protected int _bytesCount;

		protected uint _frame;

		internal abstract void Reset();

		internal abstract void ConsumeBits(int count);

		internal abstract void ConsumeBitsSafe(int count);

		protected internal BitSource(byte[] source)
		{
			this.byn(source);
		}
	}
}
