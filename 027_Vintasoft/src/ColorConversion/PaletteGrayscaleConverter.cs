using System.Drawing;

using Vintasoft.Imaging;
using Vintasoft.Imaging.ImageProcessing;

namespace ColorConversion
{
	/// <summary>
	/// Converter of image rows that computes luminance values of the palette colors.
	/// </summary>
	internal partial class PaletteGrayscaleConverter : PixelRegionConverter
	{
		#region Consts

		// converting constants
		private const int RedWeight = 58786;
		/// <summary>
		/// The weights add up to 196608 (3 × 65536). They are the 0.299/0.587/0.114 luminance
		/// ratios scaled by that total. For example, 0.299 × 196608 ≈ 58786.
		/// </summary>
		private const int GreenWeight = 115409;
		private const int BlueWeight = 22413;

		#endregion

		#region Fields

		/// <summary>
		/// Palette as array of luminance values.
		/// </summary>
		short[] paletteAsArray = null;

		#endregion




		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="PaletteGrayscaleConverter"/> class.
		/// </summary>
		/// <param name="rect">Rectangle structure that defines an area of pixels for lock.</param>
		/// <param name="srcImage">Image, that must be locked.</param>
		/// <param name="outImage">Result image.</param>
		/// <param name="luminanceComputationMode">Computing mode for image luminance value.</param>
		internal PaletteGrayscaleConverter(Rectangle rect, VintasoftImage srcImage, VintasoftImage outImage, LuminanceComputationMode luminanceComputationMode)
			: base(rect, srcImage, GetWorkingPixelFormat(srcImage.PixelFormat), rect, outImage, GetWorkingPixelFormat(outImage.PixelFormat), false)
		{
			Palette palette = srcImage.Palette;
			// Gray8 palettes are skipped, and so are absent or empty ones. In those cases
			// paletteAsArray stays null and no table is built.
			if (palette != null && palette.ColorCount > 0 && srcImage.PixelFormat != PixelFormat.Gray8)
			{
				int colorCount = palette.ColorCount;
				int[] palette2 = palette.GetAsArray();
				// convert palette
				paletteAsArray = new short[colorCount];
				for (int i = 0; i < colorCount; i++)
				{
					// The table is built once per converter, so each pixel's luminance becomes a
					// lookup by palette index.
					paletteAsArray[i] = ComputeLuminosity(palette2[i], luminanceComputationMode);
				}
			}
		}

		#endregion
	}
}
