/*
 * Converts rows of five-byte pixels into four-byte blue, green, red, alpha pixels. Each of the
 * first three source bytes is inverted and scaled by the inverted fourth byte, a subtractive
 * ink-to-light conversion. The fifth byte becomes alpha, unless the TIFF extra-sample kind is
 * Unspecified; in that case every output pixel is opaque.
 */
using Vintasoft.Imaging;
using Vintasoft.Imaging.Codecs.ImageFiles.Tiff;

namespace ColorConversion
{
	internal class AlphaConverter : PixelConverter
	{
		internal AlphaConverter(PixelManipulator pixelManipulator, ExtraSamples extraSamples) : base(pixelManipulator)
		{
			this.extraSamples = extraSamples;
		}

		internal override void ConvertRow(int stride, byte[] source, int sourceOffset, int sourceLength, byte[] destination, int destinationOffset, int destinationLength)
		{
			// Both branches compute the colour in the same way and differ only in where the alpha
			// byte comes from.
			if (this.extraSamples == ExtraSamples.Unspecified)
			{
				int sourceIndex = sourceOffset;
				int destinationIndex = destinationOffset;
				while (sourceIndex < sourceOffset + sourceLength)
				{
					int black = 255 - source[sourceIndex + 3];
					int red = (255 - source[sourceIndex]) * black;
					int green = (255 - source[sourceIndex + 1]) * black;
					int blue = (255 - source[sourceIndex + 2]) * black;
					// Each product lies in 0..65025, and this expression divides it by 255 with
					// rounding. For ink 0 and fourth byte 0 the product is 65025, which gives
					// 16744447 >> 16 = 255. Output order is blue, green, red.
					destination[destinationIndex] = (byte)((blue * 257 + (blue >> 8) + 32768 >> 16 & 65535) & 255);
					destination[destinationIndex + 1] = (byte)((green * 257 + (green >> 8) + 32768 >> 16 & 65535) & 255);
					destination[destinationIndex + 2] = (byte)((red * 257 + (red >> 8) + 32768 >> 16 & 65535) & 255);
					destination[destinationIndex + 3] = byte.MaxValue;
					// The loop is bounded only by the source length, so the destination must hold
					// four bytes for every five source bytes.
					sourceIndex += 5;
					destinationIndex += 4;
				}
			}
			else
			{
				int sourceIndex = sourceOffset;
				int destinationIndex = destinationOffset;
				while (sourceIndex < sourceOffset + sourceLength)
				{
					int black = 255 - source[sourceIndex + 3];
					int red = (255 - source[sourceIndex]) * black;
					int green = (255 - source[sourceIndex + 1]) * black;
					int blue = (255 - source[sourceIndex + 2]) * black;
					destination[destinationIndex] = (byte)((blue * 257 + (blue >> 8) + 32768 >> 16 & 65535) & 255);
					destination[destinationIndex + 1] = (byte)((green * 257 + (green >> 8) + 32768 >> 16 & 65535) & 255);
					destination[destinationIndex + 2] = (byte)((red * 257 + (red >> 8) + 32768 >> 16 & 65535) & 255);
					destination[destinationIndex + 3] = source[sourceIndex + 4];
					sourceIndex += 5;
					destinationIndex += 4;
				}
			}
		}

		internal ExtraSamples extraSamples;
	}
}
