namespace ColorConversion
{
	/// <summary>
	/// Color converter that stores the sampling parameters of the image components
	/// and the color separation parameters.
	/// </summary>
	internal class ScaledTileReader : ResamplingContext
	{
		/// <summary>
		/// Parameters that are used for conversion between raster types.
		/// </summary>
		private readonly int parameterForRasterTypeConvertion1;
		/// <summary>
		/// The horizontal and vertical offsets are shift amounts for sample columns and rows, and
		/// the blocks-per-line value shifts a row into the start index of a line; all three
		/// channels share them.
		/// </summary>
		private readonly int parameterForRasterTypeConvertion2;
		private readonly int parameterForRasterTypeConvertion3;

		/// <summary>
		/// Color separation parameters.
		/// </summary>
		private readonly double firstChannelLowerLimit;
		private readonly double secondChannelLowerLimit;
		private readonly double thirdChannelLowerLimit;
		private readonly double firstChannelHigherLimit;
		private readonly double secondChannelHigherLimit;
		private readonly double thirdChannelHigherLimit;

		/// <summary>
		/// Constructor for initialization of internal variables.
		/// </summary>
		/// <param name="x">Width of converted image.</param>
		/// <param name="y">Height of converted image.</param>
		/// <param name="resolution">The scale that shows how many times the source image 
		/// is larger than the destination image.</param>
		/// <param name="componentList">Components of converted image.</param>
		/// <param name="separationColor">Color separation parameters.</param>
		internal ScaledTileReader(int x, int y, int resolution, ComponentList componentList, double[] separationColor)
			: base(x, y, resolution, componentList)
		{
			parameterForRasterTypeConvertion1 = components.GetHorizontalOffset();
			parameterForRasterTypeConvertion2 = components.GetVerticalOffset();
			parameterForRasterTypeConvertion3 = components.GetBlocksPerLine();

			// The array holds a lower and a higher limit per channel, in channel order, so it must
			// have at least six elements.
			firstChannelLowerLimit = separationColor[0];
			firstChannelHigherLimit = separationColor[1];
			secondChannelLowerLimit = separationColor[2];
			secondChannelHigherLimit = separationColor[3];
			thirdChannelLowerLimit = separationColor[4];
			thirdChannelHigherLimit = separationColor[5];
		}
	}
}
