using Vintasoft.Imaging.ColorManagement;

namespace ColorConversion
{
	/// <summary>
	/// Color converter whose subclasses convert tiles (MCUs) under the names of the tile geometry:
	/// a tile is an MCU, the tile counts are the MCU counts of BlockColorConverterBase.
	/// </summary>
	internal class ResamplingContext : BlockColorConverterBase
	{
		internal ResamplingContext(int x, int y, int resolution, ComponentList componentList)
			: base(x, y, resolution, componentList)
		{
		}

		/// <summary>Components of converted image.</summary>
		protected ComponentList components
		{
			get { return imageComponents; }
		}

		/// <summary>Tile (MCU) width in pixels.</summary>
		protected int tileWidth
		{
			get { return mcuWidth; }
		}

		/// <summary>Tile (MCU) height in pixels.</summary>
		protected int tileLength
		{
			get { return mcuHeight; }
		}

		/// <summary>Image width in pixels.</summary>
		protected int imageWidth
		{
			get { return pixelWidth; }
		}

		/// <summary>Image height in pixels.</summary>
		protected int imageLength
		{
			get { return pixelHeight; }
		}

		/// <summary>Bytes in a line of the result.</summary>
		protected int lineLength
		{
			get { return outputStride; }
		}

		internal JpegComponentInfo GetRowTiling()
		{
			return GetWidestComponent();
		}

		internal JpegComponentInfo GetColumnTiling()
		{
			return GetTallestComponent();
		}

		internal static void ConvertCmykToRgb(int cyan, int magenta, int yellow, int black, out byte red, out byte green, out byte blue)
		{
			CmykToRgb(cyan, magenta, yellow, black, out red, out green, out blue);
		}

		internal override void Convert(int blockIndex, int rowOffset, int scale, int[][] samples, byte[] output, ColorTransform transform)
		{
			ConvertTile(blockIndex, rowOffset, scale, samples, output, transform);
		}

		/// <summary>
		/// Converts the tile; without an override, as BlockColorConverterBase.Convert.
		/// </summary>
		internal virtual void ConvertTile(int scanline, int offsetY, int resolution, int[][] readValues, byte[] result, ColorTransform colorTransform)
		{
			base.Convert(scanline, offsetY, resolution, readValues, result, colorTransform);
		}
	}
}
