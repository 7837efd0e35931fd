using System;

using Vintasoft.Imaging;
using Vintasoft.Imaging.ImageProcessing;

namespace ColorConversion
{
	internal partial class PaletteGrayscaleConverter
	{
		/// <summary>
		/// Pixel format of the image rows the converter reads or writes: the format of the image.
		/// </summary>
		internal static PixelFormat GetWorkingPixelFormat(PixelFormat pixelFormat)
		{
			return pixelFormat;
		}

		/// <summary>
		/// Returns the luminosity (0..765) of an ARGB color: the sum of the channels, or the
		/// weighted 0.299/0.587/0.114 luminance scaled to 0..765.
		/// </summary>
		internal static short ComputeLuminosity(int argb, LuminanceComputationMode luminanceComputationMode)
		{
			return ComputeLuminosity((argb >> 16) & 0xFF, (argb >> 8) & 0xFF, argb & 0xFF, luminanceComputationMode);
		}

		static short ComputeLuminosity(int red, int green, int blue, LuminanceComputationMode luminanceComputationMode)
		{
			if (luminanceComputationMode == LuminanceComputationMode.Sum)
				return (short)(red + green + blue);
			return (short)((red * RedWeight + green * GreenWeight + blue * BlueWeight) >> 16);
		}

		/// <summary>
		/// Reads the next source row and stores the luminosities (0..765) of its first
		/// <paramref name="width"/> pixels in <paramref name="luminosities"/> from <paramref name="offset"/>.
		/// </summary>
		internal void GetPixelLuminosity(short[] luminosities, int offset, int width, LuminanceComputationMode luminanceComputationMode)
		{
			byte[] row = ReadNextSourceRow();
			PixelFormat pixelFormat = SourcePixelFormat;
			for (int x = 0; x < width; x++)
			{
				short luminosity;
				switch (pixelFormat)
				{
					case PixelFormat.BlackWhite:
					case PixelFormat.Indexed1:
						luminosity = paletteAsArray[(row[x >> 3] >> (7 - (x & 7))) & 1];
						break;
					case PixelFormat.Indexed4:
						luminosity = paletteAsArray[(x & 1) == 0 ? row[x >> 1] >> 4 : row[x >> 1] & 0x0F];
						break;
					case PixelFormat.Indexed8:
						luminosity = paletteAsArray[row[x]];
						break;
					case PixelFormat.Gray8:
						luminosity = (short)(row[x] * 3);
						break;
					case PixelFormat.Gray16:
						luminosity = (short)(row[x * 2 + 1] * 3);
						break;
					case PixelFormat.Bgr24:
						luminosity = ComputeLuminosity(row[x * 3 + 2], row[x * 3 + 1], row[x * 3], luminanceComputationMode);
						break;
					case PixelFormat.Bgr32:
					case PixelFormat.Bgra32:
						luminosity = ComputeLuminosity(row[x * 4 + 2], row[x * 4 + 1], row[x * 4], luminanceComputationMode);
						break;
					case PixelFormat.Bgr48:
						luminosity = ComputeLuminosity(row[x * 6 + 5], row[x * 6 + 3], row[x * 6 + 1], luminanceComputationMode);
						break;
					case PixelFormat.Bgra64:
						luminosity = ComputeLuminosity(row[x * 8 + 5], row[x * 8 + 3], row[x * 8 + 1], luminanceComputationMode);
						break;
					default:
						throw new NotSupportedException(pixelFormat.ToString());
				}
				luminosities[offset + x] = luminosity;
			}
		}

		/// <summary>
		/// Writes the next output row: <b>true</b> pixels white, <b>false</b> pixels black (in
		/// indexed formats, index 1 and index 0).
		/// </summary>
		internal void SetPixelRow(bool[] pixels)
		{
			byte[] row = GetOutputRow();
			PixelFormat pixelFormat = OutputPixelFormat;
			int bitsPerPixel = VintasoftBitmap.GetBitsPerPixel(pixelFormat);
			if (bitsPerPixel < 8)
			{
				Array.Clear(row, 0, row.Length);
				int pixelsPerByte = 8 / bitsPerPixel;
				for (int x = 0; x < pixels.Length; x++)
				{
					if (pixels[x])
						row[x / pixelsPerByte] |= (byte)(1 << (8 - bitsPerPixel * (x % pixelsPerByte + 1)));
				}
			}
			else
			{
				int bytesPerPixel = bitsPerPixel / 8;
				bool indexed = pixelFormat == PixelFormat.Indexed8;
				for (int x = 0; x < pixels.Length; x++)
				{
					int position = x * bytesPerPixel;
					if (indexed)
					{
						row[position] = pixels[x] ? (byte)1 : (byte)0;
						continue;
					}
					byte value = pixels[x] ? (byte)255 : (byte)0;
					for (int i = 0; i < bytesPerPixel; i++)
						row[position + i] = value;
					// the alpha of a black pixel stays opaque
					if (pixelFormat == PixelFormat.Bgra32)
						row[position + 3] = 255;
					else if (pixelFormat == PixelFormat.Bgra64)
						row[position + 6] = row[position + 7] = 255;
				}
			}
			WriteNextOutputRow();
		}
	}
}
