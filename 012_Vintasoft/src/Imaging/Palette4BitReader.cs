/*
 * Builds a 16-entry red, green and blue lookup table for 4-bit palette pixels and keeps the pixel
 * buffer and its row length in byte-array fields. The palette is read as four bytes per entry.
 */
namespace Imaging
{
	internal sealed class Palette4BitReader : BitPixelReader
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

        internal Palette4BitReader(byte[] palette, byte[] pixelData, int rowLength)
		{
			pixels = pixelData;
			stride = rowLength;
			position = 0;
			reds = new byte[16];
			greens = new byte[16];
			blues = new byte[16];
			int index;
			int level;
			// Sixteen entries of four bytes need 64 bytes, so a null or shorter palette falls back
			// to grey. For example, entry 15 gets level 15 * 17 = 255.
			if (palette == null || palette.Length < 64)
			{
				index = 0;
				level = 0;
				// All 16 entries are filled with an even grey ramp from 0 to 255.
				while (index < 16)
				{
					reds[index] = (byte)level;
					greens[index] = (byte)level;
					blues[index] = (byte)level;
					index++;
					level += 17;
				}
				return;
			}
			int entry = 0;
			int offset = 0;
			while (entry < 16)
			{
				reds[entry] = palette[offset];
				greens[entry] = palette[offset + 1];
				blues[entry] = palette[offset + 2];
				entry++;
				// The fourth byte of each entry is skipped, so offset steps by 4 while only three
				// bytes are copied.
				offset += 4;
			}
		}

        #endregion
    }
}
