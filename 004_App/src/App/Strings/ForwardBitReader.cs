/*
 * BitReader variant whose constructor passes the input and length unchanged to the base.
 */
namespace App.Strings
{
	internal sealed partial class ForwardBitReader : BitReader
	{
		internal ForwardBitReader(byte[] input, int length) : base(input, length)
		{
		}
	}
}
