/*
 * BitSource variant whose constructor passes the source array unchanged to the base.
 */
namespace App.Strings
{
	internal sealed partial class LinearBitSource : BitSource
	{
		internal LinearBitSource(byte[] source) : base(source)
		{
		}
	}
}
