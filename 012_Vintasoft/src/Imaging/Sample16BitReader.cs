/*
 * Turns 16-bit little-endian grey samples into 8-bit grey pixels. Each sample is scaled against
 * the largest value the given bit depth can hold, and the result is copied into red, green and
 * blue. Position handling matches the other readers: SetPosition picks the byte offset,
 * ReadFourPixels reads a 2x2 block and moves two pixels right, and ReadEightPixels reads eight
 * pixels along a row.
 */
namespace Imaging
{
	internal sealed class Sample16BitReader : BitPixelReader
	{
        #region Fields

        byte[] pixels;
        int stride;
        int position;
        float maxValue;

        #endregion

        #region Constructors

        internal Sample16BitReader(byte[] pixelData, int rowLength, int bitsPerSample)
		{
			pixels = pixelData;
			stride = rowLength;
			// Full scale for the bit depth. For example, 12 bits gives 4095 and 16 bits gives
			// 65535.
			maxValue = (1 << bitsPerSample) - 1;
		}

        #endregion

        #region Methods

        internal override void SetPosition(int x, int y)
		{
			position = y * stride + x * 2;
		}

		internal override void ReadFourPixels(out byte red0, out byte green0, out byte blue0, out byte red1, out byte green1, out byte blue1, out byte red2, out byte green2, out byte blue2, out byte red3, out byte green3, out byte blue3)
		{
			// The low byte comes first. With 12 bits, sample 4095 gives 255 and sample 2048 gives
			// 255 * 2048 / 4095 ≈ 127.5, truncated to 127. The grey value then fills all three
			// channels.
			blue0 = (byte)(255f * (pixels[position + 1] << 8 | pixels[position]) / maxValue);
			green0 = blue0;
			red0 = blue0;
			blue1 = (byte)(255f * (pixels[position + 2 + 1] << 8 | pixels[position + 2]) / maxValue);
			green1 = blue1;
			red1 = blue1;
			position += stride;
			blue2 = (byte)(255f * (pixels[position + 1] << 8 | pixels[position]) / maxValue);
			green2 = blue2;
			red2 = blue2;
			blue3 = (byte)(255f * (pixels[position + 2 + 1] << 8 | pixels[position + 2]) / maxValue);
			green3 = blue3;
			red3 = blue3;
			// Undoes the row step and moves two 2-byte pixels right.
			position += -stride + 2 + 2;
		}

		internal override void ReadEightPixels(byte[] redValues, byte[] greenValues, byte[] blueValues)
		{
			int i = 0;
			while (i < 8)
			{
				// Only redValues is computed; green and blue copy it, so all three arrays get the
				// same grey level.
				redValues[i] = (byte)(255f * (pixels[position + 1] << 8 | pixels[position]) / maxValue);
				greenValues[i] = redValues[i];
				blueValues[i] = redValues[i];
				i++;
				position += 2;
			}
		}

        #endregion
    }
}
