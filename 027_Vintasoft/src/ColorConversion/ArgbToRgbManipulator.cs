/*
 * Turns 4-byte pixels into 3-byte pixels: each byte is inverted to 255 minus its value, the first
 * three are scaled by the inverted fourth, and the three results are stored in reverse order.
 */
using Vintasoft.Imaging;
using Vintasoft.Imaging.ColorManagement;

namespace ColorConversion
{
	internal class ArgbToRgbManipulator : PixelConverter
	{
		#region Constructors

		internal ArgbToRgbManipulator(PixelManipulator pixelManipulator)
			: base(pixelManipulator)
		{
		}

		#endregion



		#region Methods

		internal override void ConvertRow(int colorChannelCount, byte[] x, int sourceStartIndex, int sourceLength, byte[] y, int destStartIndex, int destLength)
		{
			int sourceEndIndex = sourceStartIndex + sourceLength;
			int destIndex = destStartIndex;
			while (sourceStartIndex < sourceEndIndex)
			{
				int alpha = byte.MaxValue - x[sourceStartIndex + 3];
				int red = (byte.MaxValue - x[sourceStartIndex]) * alpha;
				int green = (byte.MaxValue - x[sourceStartIndex + 1]) * alpha;
				int blue = (byte.MaxValue - x[sourceStartIndex + 2]) * alpha;

				// Divides the 0..65025 product by 255 with rounding but without a division; for
				// 255 * 255 = 65025 the sum is 16744447, which shifts down to 255.
				y[destIndex] = (byte)((blue * 257 + (blue >> 8) + 32768) >> 16);
				y[destIndex + 1] = (byte)((green * 257 + (green >> 8) + 32768) >> 16);
				y[destIndex + 2] = (byte)((red * 257 + (red >> 8) + 32768) >> 16);

				sourceStartIndex += 4;
				destIndex += 3;
			}
		}

		#endregion
	}
}
