/*
 * Maps 8-bit palette indexes to 8-bit red, green and blue through three 256-entry lookup tables
 * built once in the constructor. A caller sets a pixel position with SetPosition and then reads
 * either a 2x2 block or eight pixels along a row; each read advances the shared position.
 * ReadEightSamples reads the raw index bytes as signed sample values without using the palette.
 */
namespace Imaging
{
	internal sealed class Palette8BitReader : BitPixelReader
	{
        #region Fields

        byte[] pixels;
        int stride;
        int position;
        byte[] reds;
        byte[] greens;
        byte[] blues;

        #endregion

        #region Constructors

        internal Palette8BitReader(byte[] palette, byte[] pixelData, int rowLength)
		{
			pixels = pixelData;
			stride = rowLength;
			reds = new byte[256];
			greens = new byte[256];
			blues = new byte[256];
			int index;
			// Without a full 256 * 4 = 1024-byte palette, each index maps to itself on all three
			// channels, so index 200 gives grey (200, 200, 200).
			if (palette == null || palette.Length < 1024)
			{
				for (index = 0; index < 256; index++)
				{
					reds[index] = (byte)index;
					greens[index] = (byte)index;
					blues[index] = (byte)index;
				}
				return;
			}
			int entry = 0;
			int offset = 0;
			while (entry < 256)
			{
				reds[entry] = palette[offset];
				greens[entry] = palette[offset + 1];
				blues[entry] = palette[offset + 2];
				entry++;
				offset += 4;
			}
		}

        #endregion

        #region Methods

        internal override void SetPosition(int x, int y)
		{
			// One byte per pixel, so the byte offset is the row start plus x. For example, stride
			// 640 and pixel (3, 2) gives 1283.
			position = y * stride + x;
		}

		/// <summary>
		/// Reads a 2x2 block: pixels (x, y) and (x+1, y), then the same two columns one row down at
		/// position + stride. Position then moves two pixels right, so repeated calls walk along a
		/// pair of rows.
		/// </summary>
		internal override void ReadFourPixels(out byte red0, out byte green0, out byte blue0, out byte red1, out byte green1, out byte blue1, out byte red2, out byte green2, out byte blue2, out byte red3, out byte green3, out byte blue3)
		{
			byte index = pixels[position];
			red0 = reds[index];
			green0 = greens[index];
			blue0 = blues[index];
			index = pixels[position + 1];
			red1 = reds[index];
			green1 = greens[index];
			blue1 = blues[index];
			index = pixels[position + stride];
			red2 = reds[index];
			green2 = greens[index];
			blue2 = blues[index];
			index = pixels[position + stride + 1];
			red3 = reds[index];
			green3 = greens[index];
			blue3 = blues[index];
			position += 2;
		}

		/// <summary>
		/// Copies eight consecutive pixels of one row through the palette into the caller's arrays,
		/// which need at least eight elements, and leaves position just past them.
		/// </summary>
		internal override void ReadEightPixels(byte[] redValues, byte[] greenValues, byte[] blueValues)
		{
			byte index;
			int i = 0;
			while (i < 8)
			{
				index = pixels[position];
				redValues[i] = reds[index];
				greenValues[i] = greens[index];
				blueValues[i] = blues[index];
				i++;
				position++;
			}
		}

		/// <summary>
		/// Centres each raw byte around zero by subtracting 128, so 0..255 becomes -128..127 (200
		/// gives 72). Results go into samples starting at offset, and position advances by 8.
		/// </summary>
		internal override void ReadEightSamples(int offset, double[] samples)
		{
			int end = position + 8;
			while (position < end)
			{
				samples[offset] = pixels[position] - 128;
				position++;
				offset++;
			}
		}

        #endregion
    }
}
