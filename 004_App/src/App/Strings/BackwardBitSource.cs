/*
 * BitSource variant whose constructor passes the source array unchanged to the base.
 */
namespace App.Strings
{
	internal sealed partial class BackwardBitSource : BitSource
	{
		internal BackwardBitSource(byte[] source) : base(source)
		{
		}
	}
}
