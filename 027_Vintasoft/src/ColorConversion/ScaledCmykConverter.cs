using System;
using Vintasoft.Imaging.ColorManagement;

namespace ColorConversion
{
	/// <summary>
	/// This class converts image's color space from CMYK to RGB.
	/// </summary>
	internal class ScaledCmykConverter : ResamplingContext
	{
		/// <summary>
		/// Parameters that are used for conversion between raster types.
		/// </summary>
		private readonly int parameterForRasterTypeConvertion1Cyan;
		/// <summary>
		/// The horizontal offset is a right shift applied to the sample column, the vertical offset
		/// a right shift applied to the row, and the blocks-per-line value a left shift turning
		/// that row into the start index of a line in the channel array.
		/// </summary>
		private readonly int parameterForRasterTypeConvertion2Cyan;
		private readonly int bthCyan;
		private readonly int parameterForRasterTypeConvertion1Magenta;
		private readonly int parameterForRasterTypeConvertion2Magenta;
		private readonly int bthMagenta;
		private readonly int parameterForRasterTypeConvertion1Yellow;
		private readonly int parameterForRasterTypeConvertion2Yellow;
		private readonly int bthYellow;
		private readonly int parameterForRasterTypeConvertion1Black;
		private readonly int parameterForRasterTypeConvertion2Black;
		private readonly int bthBlack;

		/// <summary>
		/// Color separation parameters.
		/// </summary>
		private readonly double cyanLowerLimit;
		private readonly double magentaLowerLimit;
		private readonly double yellowLowerLimit;
		private readonly double blackLowerLimit;
		private readonly double cyanHigherLimit;
		private readonly double magentaHigherLimit;
		private readonly double yellowHigherLimit;
		private readonly double blackHigherLimit;

		/// <summary>
		/// Constructor for initialization of internal variables.
		/// </summary>
		/// <param name="x">Width of converted image.</param>
		/// <param name="y">Height of converted image.</param>
		/// <param name="resolution">The scale that shows how many times the source image 
		/// is larger than the destination image.</param>
		/// <param name="componentList">Components of converted image.</param>
		/// <param name="separationColor">Color separation parameters.</param>
		internal ScaledCmykConverter(int x, int y, int resolution, ComponentList componentList, double[] separationColor)
			: base(x, y, resolution, componentList)
		{
			// Each of the four channels keeps its own shifts, so a channel stored at a lower
			// sampling rate is read by shifting the full-resolution position down to its own grid.
			parameterForRasterTypeConvertion1Cyan = components[0].GetHorizontalOffset();
			parameterForRasterTypeConvertion2Cyan = components[0].GetVerticalOffset();
			bthCyan = components[0].GetBlocksPerLine();

			parameterForRasterTypeConvertion1Magenta = components[1].GetHorizontalOffset();
			parameterForRasterTypeConvertion2Magenta = components[1].GetVerticalOffset();
			bthMagenta = components[1].GetBlocksPerLine();

			parameterForRasterTypeConvertion1Yellow = components[2].GetHorizontalOffset();
			parameterForRasterTypeConvertion2Yellow = components[2].GetVerticalOffset();
			bthYellow = components[2].GetBlocksPerLine();

			parameterForRasterTypeConvertion1Black = components[3].GetHorizontalOffset();
			parameterForRasterTypeConvertion2Black = components[3].GetVerticalOffset();
			bthBlack = components[3].GetBlocksPerLine();

			// colors separation parameters
			cyanLowerLimit = separationColor[0];
			// The array holds a lower and a higher limit per channel, in the order cyan, magenta,
			// yellow, black, so it must have at least eight elements.
			cyanHigherLimit = separationColor[1];
			magentaLowerLimit = separationColor[2];
			magentaHigherLimit = separationColor[3];
			yellowLowerLimit = separationColor[4];
			yellowHigherLimit = separationColor[5];
			blackLowerLimit = separationColor[6];
			blackHigherLimit = separationColor[7];
		}

		/// <summary>
		/// Converts the image tile from CMYK to RGB format.
		/// </summary>
		/// <param name="scanline">The index of scanline that should be processed.</param>
		/// <param name="offsetY">CMYK image vertical offset (default is 0).</param>
		/// <param name="resolution">Lets to convert and rescale image. Possible values are 1, 2, 4, 8.
		/// 1 means without rescaling, 2 - 2x rescaling, 4 - 4x rescaling, 8 - 8x rescaling.</param>
		/// <param name="readValues">Contains image channels.</param>
		/// <param name="result">Buffer for resulted RGB image.</param>
		/// <param name="colorTransform">Provides color conversions.</param>
		internal override void ConvertTile(int scanline, int offsetY, int resolution, int[][] readValues, byte[] result, ColorTransform colorTransform)
		{
			//values for CMYK channels
			int[] cArray = readValues[0];
			int[] mArray = readValues[1];
			int[] yArray = readValues[2];
			int[] kArray = readValues[3];

			//buffer for color transform
			byte[] rgb = null;
			//destination buffer
			int dest;
			//calculate start position of source and destination buffers
			int cLine = scanline / this.GetRowTiling().GetTileCount() * tileLength / resolution - offsetY;

			if ( resolution != 1 )
			{
				// The tile column index times the tile width, divided by the scale, is the first
				// output column; for example tile 3 with a width of 64 at scale 8 starts at column
				// 24.
				int cSLine = (scanline % this.GetRowTiling().GetTileCount() * tileWidth / resolution);
				// The remaining output width and height are multiplied by the scale because the loops
				// below step through source samples that many at a time, which keeps partial tiles at the
				// right and bottom edges from being written past the image.
				int endX = (imageWidth - cSLine) * resolution;
				int endY = (imageLength - cLine) * resolution;
				dest = cSLine * 3;

				if ( colorTransform != null )
					rgb = new byte[ 4 ];

				// Only one source line and column per scale step is read, so each output pixel is a
				// sample taken from the source rather than an average of the block.
				for ( int l = 0; l < tileLength && l < endY; l += resolution )
				{
					int cc = ( ( l >> parameterForRasterTypeConvertion2Cyan ) << bthCyan );
					int cm = ( ( l >> parameterForRasterTypeConvertion2Magenta ) << bthMagenta );
					int cy = ( ( l >> parameterForRasterTypeConvertion2Yellow ) << bthYellow );
					int ck = ( ( l >> parameterForRasterTypeConvertion2Black ) << bthBlack );

					int k;
					for ( k = 0; k < tileWidth && k < endX; k += resolution )
					{
						// The sample is shifted down by 8 to an 8-bit value, then mapped through
						// the channel's separation limits; for example, a lower limit of 0 and a
						// higher limit of 1 leave the value as it is. The clamps below keep the
						// result inside 0 to 255 whatever limits are given.
						int c = (int)( 255.0 * cyanLowerLimit + ( cyanHigherLimit - cyanLowerLimit ) * ( cArray[cc + ( k >> parameterForRasterTypeConvertion1Cyan )] >> 8 ) );
						if ( c < 0 )
							c = 0;
						else if ( c > 255 )
							c = 255;

						int m = (int)( 255.0 * magentaLowerLimit + ( magentaHigherLimit - magentaLowerLimit ) * ( mArray[cm + ( k >> parameterForRasterTypeConvertion1Magenta )] >> 8 ) );
						if ( m < 0 )
							m = 0;
						else if ( m > 255 )
							m = 255;

						int y = (int)( 255.0 * yellowLowerLimit + ( yellowHigherLimit - yellowLowerLimit ) * ( yArray[cy + ( k >> parameterForRasterTypeConvertion1Yellow )] >> 8 ) );
						if ( y < 0 )
							y = 0;
						else if ( y > 255 )
							y = 255;

						int kk = (int)( 255.0 * blackLowerLimit + ( blackHigherLimit - blackLowerLimit ) * ( kArray[ck + ( k >> parameterForRasterTypeConvertion1Black )] >> 8 ) );

						if ( kk < 0 )
							kk = 0;
						else if ( kk > 255 )
							kk = 255;

						if ( colorTransform != null )
						{
							rgb[0] = (byte)c;
							rgb[1] = (byte)m;
							rgb[2] = (byte)y;
							rgb[3] = (byte)kk;
							// The transform writes three output bytes at dest for the one input
							// pixel.
							colorTransform.Transform8bitVector( rgb, 0, 1, result, dest );
						}
						else
						{
							// The output is written blue first, so each pixel occupies three bytes
							// in BGR order.
							ResamplingContext.ConvertCmykToRgb( c, m, y, kk, out result[dest + 2], out result[dest + 1], out result[dest] );
						}

						dest += 3;
					}
					// k/resolution is the number of pixels written on this line, so adding the line length
					// minus their bytes moves dest to the same column on the next output line.
					dest += lineLength - ( k / resolution ) * 3;//next line
				}
			}
			else
			{
				int cSLine = scanline % this.GetRowTiling().GetTileCount() * tileWidth;
				int endX = imageWidth - cSLine;
				int endY = imageLength - cLine;
				// loopCount limits the line to what is left of the image width, so the last tile
				// column does not write past the right edge.
				int loopCount = Math.Min( endX, tileWidth );
				dest = cSLine * 3;

				if ( colorTransform != null )
					rgb = new byte[ 4 * loopCount ];

				for ( int l = 0; l < tileLength && l < endY; l++ )
				{
					int cc = ( ( l >> parameterForRasterTypeConvertion2Cyan ) << bthCyan );
					int cm = ( ( l >> parameterForRasterTypeConvertion2Magenta ) << bthMagenta );
					int cy = ( ( l >> parameterForRasterTypeConvertion2Yellow ) << bthYellow );
					int ck = ( ( l >> parameterForRasterTypeConvertion2Black ) << bthBlack );

					if ( colorTransform != null )
					{
						for ( int k = 0; k < loopCount; k++ )
						{
							int c = (int)( 255.0 * cyanLowerLimit + ( cyanHigherLimit - cyanLowerLimit ) * ( cArray[cc + ( k >> parameterForRasterTypeConvertion1Cyan )] >> 8 ) );
							if ( c < 0 )
								c = 0;
							else if ( c > 255 )
								c = 255;

							int m = (int)( 255.0 * magentaLowerLimit + ( magentaHigherLimit - magentaLowerLimit ) * ( mArray[cm + ( k >> parameterForRasterTypeConvertion1Magenta )] >> 8 ) );
							if ( m < 0 )
								m = 0;
							else if ( m > 255 )
								m = 255;

							int y = (int)( 255.0 * yellowLowerLimit + ( yellowHigherLimit - yellowLowerLimit ) * ( yArray[cy + ( k >> parameterForRasterTypeConvertion1Yellow )] >> 8 ) );
							if ( y < 0 )
								y = 0;
							else if ( y > 255 )
								y = 255;

							int kk = (int)( 255.0 * blackLowerLimit + ( blackHigherLimit - blackLowerLimit ) * ( kArray[ck + ( k >> parameterForRasterTypeConvertion1Black )] >> 8 ) );

							if ( kk < 0 )
								kk = 0;
							else if ( kk > 255 )
								kk = 255;

							rgb[k * 4    ] = (byte)c;
							rgb[k * 4 + 1] = (byte)m;
							rgb[k * 4 + 2] = (byte)y;
							rgb[k * 4 + 3] = (byte)kk;
						}

						// set all pixels
						colorTransform.Transform8bitVector( rgb, 0, loopCount, result, dest );
						dest += 3 * loopCount;
					}
					else
					{
						for ( int k = 0; k < loopCount; k++ )
						{
							int c = (int)( 255.0 * cyanLowerLimit + ( cyanHigherLimit - cyanLowerLimit ) * ( cArray[cc + ( k >> parameterForRasterTypeConvertion1Cyan )] >> 8 ) );
							if ( c < 0 )
								c = 0;
							else if ( c > 255 )
								c = 255;

							int m = (int)( 255.0 * magentaLowerLimit + ( magentaHigherLimit - magentaLowerLimit ) * ( mArray[cm + ( k >> parameterForRasterTypeConvertion1Magenta )] >> 8 ) );
							if ( m < 0 )
								m = 0;
							else if ( m > 255 )
								m = 255;

							int y = (int)( 255.0 * yellowLowerLimit + ( yellowHigherLimit - yellowLowerLimit ) * ( yArray[cy + ( k >> parameterForRasterTypeConvertion1Yellow )] >> 8 ) );
							if ( y < 0 )
								y = 0;
							else if ( y > 255 )
								y = 255;

							int kk = (int)( 255.0 * blackLowerLimit + ( blackHigherLimit - blackLowerLimit ) * ( kArray[ck + ( k >> parameterForRasterTypeConvertion1Black )] >> 8 ) );

							if ( kk < 0 )
								kk = 0;
							else if ( kk > 255 )
								kk = 255;

							ResamplingContext.ConvertCmykToRgb( c, m, y, kk, out result[dest + 2], out result[dest + 1], out result[dest] );
							dest += 3;
						}
					}
					// dest has already moved past loopCount pixels, so adding the rest of the line
					// length keeps the tile's left column aligned on every line.
					dest += lineLength - loopCount * 3; //next line
				}
			}
		}
	}
}
