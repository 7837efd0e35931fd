namespace App.Strings
{
	/// <summary>
	/// Local thresholds of the barcode source image, one for each block of pixels.
	/// </summary>
	internal partial class ThresholdTable
	{
		/// <summary>
		/// The width and height of a block (in pixels).
		/// </summary>
		internal const int BlockSize = 16;

		private int[] levels;
		private int tableWidth;
		private int tableHeight;

		/// <summary>
		/// Creates an instance of the <see cref="ThresholdTable"/> class.
		/// </summary>
		/// <param name="grayValues">Gray scale values of the pixels.</param>
		/// <param name="width">The width of the image (in pixels).</param>
		/// <param name="height">The height of the image (in pixels).</param>
		internal ThresholdTable(short[] grayValues, int width, int height)
		{
			int[] values = CalculateBlockLevels(grayValues, width, height, out tableWidth, out tableHeight);
			values = ExtendLevels(values, tableWidth, tableHeight, 1);
			values = SmoothLevels(values, tableWidth, tableHeight);
			for (int i = 0; i < values.Length; i++)
			{
				// Each block level is scaled to two thirds. For example, 600 becomes 400.
				values[i] = values[i] * 2 / 3;
			}
			levels = values;
		}

		/// <summary>
		/// Gets the number of block rows.
		/// </summary>
		internal int TableHeight
		{
			get
			{
				return tableHeight;
			}
		}
	}
}
