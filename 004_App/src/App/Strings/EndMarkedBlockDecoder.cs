/*
 * BlockDecoder variant that also records whether an end marker is checked, passing all other
 * constructor arguments to the base unchanged.
 */
namespace App.Strings
{
	internal sealed partial class EndMarkedBlockDecoder : BlockDecoder
	{
		private const uint HighBit = 2147483648u;

		private const byte ColorZero = 0;

		private const int MaxBitOffset = 18;

		private bool checkEndMarker;

		internal EndMarkedBlockDecoder(byte[] data, int offset, bool endMarker, bool aligned, int lineWidth, int rows, OutputBuffer target) : base(data, offset, aligned, lineWidth, rows, target)
		{
			checkEndMarker = endMarker;
		}
	}
}
