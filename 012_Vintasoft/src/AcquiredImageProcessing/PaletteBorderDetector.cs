/*
 * Samples a 4-bit image's first row and the first and last byte of every row. Each nibble is
 * converted through the palette, and the palette index is passed as the sample value. The second
 * scan pass is turned off.
 */
namespace AcquiredImageProcessing {
	// Detects border colors of the 16 color image.
	internal class PaletteBorderDetector : BorderColorDetector {
		internal override bool ScanLines(Vintasoft.Twain.ImageInfo imageInfo, byte[] palette, byte[] imageData, int offset) {
			// The first row is read one byte per two columns; each byte is sampled twice, using its low
			// and high nibbles in alternating order.
			bool lowNibble = true;
			for (int i = 0; i < (width + 1) / 2; i++) {
				byte index = imageData[i];
				index = (lowNibble ? ((byte)(index & 15)) : ((byte)(index >> 4)));
				// Palette entries are 4 bytes apart, so index 3 reads bytes 12–14, which are
				// passed as red, green and blue in that order.
				int paletteOffset = index << 2;
				if (!AddSampleColor(palette[paletteOffset], palette[paletteOffset + 1], palette[paletteOffset + 2], index)) {
					return false;
				}
				index = imageData[i];
				index = (lowNibble ? ((byte)(index >> 4)) : ((byte)(index & 15)));
				paletteOffset = index << 2;
				if (!AddSampleColor(palette[paletteOffset], palette[paletteOffset + 1], palette[paletteOffset + 2], index)) {
					return false;
				}
				lowNibble = !lowNibble;
			}
			// For odd widths the last byte's low nibble is sampled, otherwise its high nibble; the
			// first column always uses the first byte's low nibble.
			lowNibble = width % 2 == 1;
			for (int j = 0; j < height; j++) {
				byte index = (byte)(imageData[stride * j] & 15);
				int paletteOffset = index << 2;
				if (!AddSampleColor(palette[paletteOffset], palette[paletteOffset + 1], palette[paletteOffset + 2], index)) {
					return false;
				}
				index = imageData[stride * j + stride - 1];
				index = ((!lowNibble) ? ((byte)(index >> 4)) : ((byte)(index & 15)));
				paletteOffset = index << 2;
				if (!AddSampleColor(palette[paletteOffset], palette[paletteOffset + 1], palette[paletteOffset + 2], index)) {
					return false;
				}
			}
			return true;
		}

		internal override bool RequiresSecondPass() {
			return false;
		}

		internal PaletteBorderDetector() : base() {
		}
	}
}
