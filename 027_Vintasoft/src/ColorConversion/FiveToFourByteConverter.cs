/*
 * Narrows five-byte pixels to four bytes by copying the first four bytes of each source pixel and
 * dropping the fifth.
 */
using Vintasoft.Imaging;

namespace ColorConversion
{
	internal class FiveToFourByteConverter : PixelConverter
	{
		internal FiveToFourByteConverter(PixelManipulator pixelManipulator) : base(pixelManipulator)
		{
		}

		internal override void ConvertRow(int stride, byte[] source, int sourceOffset, int sourceLength, byte[] destination, int destinationOffset, int destinationLength)
		{
			int sourceIndex = sourceOffset;
			// Bounded by the destination length, writing only whole four-byte pixels. A
			// destinationLength of 10 writes two pixels from two five-byte source pixels.
			for (int i = destinationOffset; i + 4 <= destinationOffset + destinationLength; i += 4)
			{
				destination[i] = source[sourceIndex];
				destination[i + 1] = source[sourceIndex + 1];
				destination[i + 2] = source[sourceIndex + 2];
				destination[i + 3] = source[sourceIndex + 3];
				sourceIndex += 5;
			}
		}
	}
}
