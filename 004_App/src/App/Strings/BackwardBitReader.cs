/*
 * BitReader variant whose constructor passes the input and length unchanged to the base.
 */
namespace App.Strings
{
	internal sealed partial class BackwardBitReader : BitReader
	{
		internal BackwardBitReader(byte[] input, int length) : base(input, length)
		{
		}
	}
}
