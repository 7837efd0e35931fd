/*
 * Converts interleaved pixel buffers to 8-bit red, green and blue through the shared reader
 * operations. Rgba32Reader uses four bytes per pixel and takes bytes 0, 1 and 2 as red, green and
 * blue. Rgb48Reader uses six bytes per pixel and holds three 16-bit little-endian samples that it
 * scales down to 0..255. Both follow one pattern: SetPosition turns (x, y) into a byte offset,
 * ReadFourPixels reads a 2x2 block and moves two pixels right on the same row pair, and
 * ReadEightPixels reads eight pixels along one row.
 */
namespace Imaging
{
	internal sealed class Rgba32Reader : BitPixelReader
	{
        #region Fields

        byte[] pixels;
        int stride;
        int position;

		#endregion

        #region Constructors

        internal Rgba32Reader(byte[] pixelData, int rowLength)
		{
			pixels = pixelData;
			stride = rowLength;
		}

        #endregion

        #region Methods

        internal override void SetPosition(int x, int y)
		{
			// stride is in bytes, so only x is multiplied by the 4-byte pixel size. For example,
			// stride 400 and pixel (5, 1) gives 420.
			position = y * stride + x * 4;
		}

		internal override void ReadFourPixels(out byte red0, out byte green0, out byte blue0, out byte red1, out byte green1, out byte blue1, out byte red2, out byte green2, out byte blue2, out byte red3, out byte green3, out byte blue3)
		{
			blue0 = pixels[position + 2];
			green0 = pixels[position + 1];
			red0 = pixels[position];
			// The second pixel of the pair starts four bytes after the first.
			blue1 = pixels[position + 6];
			green1 = pixels[position + 5];
			red1 = pixels[position + 4];
			// Steps down one row for the lower half of the 2x2 block.
			position += stride;
			blue2 = pixels[position + 2];
			green2 = pixels[position + 1];
			red2 = pixels[position];
			blue3 = pixels[position + 6];
			green3 = pixels[position + 5];
			red3 = pixels[position + 4];
			// Returns to the upper row and moves two pixels (8 bytes) right, ready for the next
			// block.
			position += -stride + 8;
		}

		/// <summary>
		/// This path puts byte 0 into red and byte 2 into blue, which is the same as
		/// ReadFourPixels.
		/// </summary>
		internal override void ReadEightPixels(byte[] redValues, byte[] greenValues, byte[] blueValues)
		{
			int i = 0;
			while (i < 8)
			{
				redValues[i] = pixels[position];
				greenValues[i] = pixels[position + 1];
				blueValues[i] = pixels[position + 2];
				i++;
				// Each pixel's fourth byte is skipped.
				position += 4;
			}
		}

        #endregion
    }

	#region RGB48 decoder

	internal sealed class Rgb48Reader : BitPixelReader
	{
        #region Fields

        byte[] pixels;
        int stride;
        int position;

        #endregion

        #region Constructors

        internal Rgb48Reader(byte[] pixelData, int rowLength)
		{
			pixels = pixelData;
			stride = rowLength;
		}

        #endregion

        #region Methods

        internal override void SetPosition(int x, int y)
		{
			// Six bytes per pixel: two each for red, green and blue.
			position = y * stride + x * 6;
		}

		internal override void ReadFourPixels(out byte red0, out byte green0, out byte blue0, out byte red1, out byte green1, out byte blue1, out byte red2, out byte green2, out byte blue2, out byte red3, out byte green3, out byte blue3)
		{
			// Each sample is built low byte first and scaled from 0..65535 to 0..255, and the cast
			// truncates. For example, bytes 0x00, 0x80 give 32768, then 255 * 32768 / 65535 ≈
			// 127.5, which becomes 127.
			blue0 = (byte)(255f * (pixels[position + 5] << 8 | pixels[position + 4]) / 65535f);
			green0 = (byte)(255f * (pixels[position + 3] << 8 | pixels[position + 2]) / 65535f);
			red0 = (byte)(255f * (pixels[position + 1] << 8 | pixels[position]) / 65535f);
			blue1 = (byte)(255f * (pixels[position + 6 + 5] << 8 | pixels[position + 6 + 4]) / 65535f);
			green1 = (byte)(255f * (pixels[position + 6 + 3] << 8 | pixels[position + 6 + 2]) / 65535f);
			red1 = (byte)(255f * (pixels[position + 6 + 1] << 8 | pixels[position + 6]) / 65535f);
			// Moves to the same x position on the next row for the lower pixels.
			position += stride;
			blue2 = (byte)(255f * (pixels[position + 5] << 8 | pixels[position + 4]) / 65535f);
			green2 = (byte)(255f * (pixels[position + 3] << 8 | pixels[position + 2]) / 65535f);
			red2 = (byte)(255f * (pixels[position + 1] << 8 | pixels[position]) / 65535f);
			blue3 = (byte)(255f * (pixels[position + 6 + 5] << 8 | pixels[position + 6 + 4]) / 65535f);
			green3 = (byte)(255f * (pixels[position + 6 + 3] << 8 | pixels[position + 6 + 2]) / 65535f);
			red3 = (byte)(255f * (pixels[position + 6 + 1] << 8 | pixels[position + 6]) / 65535f);
			// Back to the upper row, two six-byte pixels further right.
			position += -stride + 6 + 6;
		}

		internal override void ReadEightPixels(byte[] redValues, byte[] greenValues, byte[] blueValues)
		{
			int i = 0;
			while (i < 8)
			{
				// This path puts bytes 0-1 into red and bytes 4-5 into blue, which is the same
				// as ReadFourPixels.
				redValues[i] = (byte)(255f * (pixels[position + 1] << 8 | pixels[position]) / 65535f);
				greenValues[i] = (byte)(255f * (pixels[position + 3] << 8 | pixels[position + 2]) / 65535f);
				blueValues[i] = (byte)(255f * (pixels[position + 5] << 8 | pixels[position + 4]) / 65535f);
				i++;
				// Advances one six-byte pixel per iteration, 48 bytes in all.
				position += 6;
			}
		}

        #endregion
    }

	#endregion
}
