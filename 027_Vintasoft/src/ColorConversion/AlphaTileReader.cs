namespace ColorConversion
{
	/// <summary>
	/// Color converter that stores the sampling parameters of the image components.
	/// </summary>
	internal class AlphaTileReader : ResamplingContext
	{
		/// <summary>
		/// Parameters that are used for conversion between raster types.
		/// </summary>
		private readonly int parameterForRasterTypeConvertion1;
		/// <summary>
		/// The horizontal and vertical offsets are shift amounts for sample columns and rows, and
		/// the blocks-per-line value shifts a row into the start index of a line.
		/// </summary>
		private readonly int parameterForRasterTypeConvertion2;
		private readonly int parameterForRasterTypeConvertion3;

		/// <summary>
		/// Constructor for initialization of internal variables.
		/// </summary>
		/// <param name="x">Width of converted image.</param>
		/// <param name="y">Height of converted image.</param>
		/// <param name="resolution">The scale that shows how many times the source image 
		/// is larger than the destination image.</param>
		/// <param name="componentList">Components of converted image.</param>
		internal AlphaTileReader(int x, int y, int resolution, ComponentList componentList)
			: base(x, y, resolution, componentList)
		{
			parameterForRasterTypeConvertion1 = components.GetHorizontalOffset();
			parameterForRasterTypeConvertion2 = components.GetVerticalOffset();
			parameterForRasterTypeConvertion3 = components.GetBlocksPerLine();
		}
	}
}
