using System;

namespace ColorConversion
{
	internal partial class PackedIndexedConverter
	{
		/// <summary>
		/// Builds the YCbCr to RGB tables (16.16 fixed point) from the luma coefficients (red, green,
		/// blue) and the reference black and white of Y, Cb and Cr, by the TIFF 6.0 formulas:
		/// R = Cr * (2 - 2 * LumaRed) + Y, B = Cb * (2 - 2 * LumaBlue) + Y,
		/// G = (Y - LumaBlue * B - LumaRed * R) / LumaGreen.
		/// </summary>
		private void BuildTables(float[] coefficients, float[] referenceValues)
		{
			double lumaRed = coefficients[0];
			double lumaGreen = coefficients[1];
			double lumaBlue = coefficients[2];
			for (int i = 0; i < 256; i++)
			{
				double y = (i - referenceValues[0]) * 255.0 / (referenceValues[1] - referenceValues[0]);
				double cb = (i - referenceValues[2]) * 127.0 / (referenceValues[3] - referenceValues[2]);
				double cr = (i - referenceValues[4]) * 127.0 / (referenceValues[5] - referenceValues[4]);
				double crToRed = cr * (2 - 2 * lumaRed);
				double cbToBlue = cb * (2 - 2 * lumaBlue);
				// luma of a sample
				this.lumaTable[i] = (int)Math.Round(y * 65536);
				this.crToRedTable[i] = (int)Math.Round(crToRed * 65536);
				this.cbToBlueTable[i] = (int)Math.Round(cbToBlue * 65536);
				this.crToGreenTable[i] = (int)Math.Round(-lumaRed * crToRed / lumaGreen * 65536);
				this.cbToGreenTable[i] = (int)Math.Round(-lumaBlue * cbToBlue / lumaGreen * 65536);
			}
		}

		/// <summary>
		/// Converts one Y, Cb, Cr sample to RGB through the tables.
		/// </summary>
		private void YCbCrToRgb(int luma, int chroma1, int chroma2, out byte red, out byte green, out byte blue)
		{
			int y = this.lumaTable[luma];
			red = Clamp(y + this.crToRedTable[chroma2]);
			green = Clamp(y + this.crToGreenTable[chroma2] + this.cbToGreenTable[chroma1]);
			blue = Clamp(y + this.cbToBlueTable[chroma1]);
		}

		private static byte Clamp(int fixedPointValue)
		{
			int value = (fixedPointValue + 32768) >> 16;
			if (value < 0)
				return 0;
			if (value > 255)
				return 255;
			return (byte)value;
		}
	}
}
