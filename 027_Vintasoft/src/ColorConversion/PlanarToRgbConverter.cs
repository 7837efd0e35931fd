using System;
using Vintasoft.Imaging.ColorManagement;

namespace ColorConversion
{
	/// <summary>
	/// This class converts image's color space from planar RGB to RGB.
	/// </summary>
	internal class PlanarToRgbConverter : ResamplingContext
	{
		/// <summary>
		/// Parameters that are used for conversion between raster types.
		/// </summary>
		private readonly int parameterForRasterTypeConvertion1;
		/// <summary>
		/// These shifts serve the red plane; the green and blue planes have their own, so the planes
		/// may have different sampling factors.
		/// </summary>
		private readonly int parameterForRasterTypeConvertion2;
		private readonly int parameterForRasterTypeConvertion3;
		private readonly int parameterForRasterTypeConvertion1Green;
		private readonly int parameterForRasterTypeConvertion2Green;
		private readonly int bthGreen;
		private readonly int parameterForRasterTypeConvertion1Blue;
		private readonly int parameterForRasterTypeConvertion2Blue;
		private readonly int bthBlue;

		/// <summary>
		/// Constructor for initialization of internal variables.
		/// </summary>
		/// <param name="x">Width of converted image.</param>
		/// <param name="y">Height of converted image.</param>
		/// <param name="resolution">The scale that shows how many times the source image 
		/// is larger than the destination image.</param>
		/// <param name="componentList">Components of converted image.</param>
		internal PlanarToRgbConverter(int x, int y, int resolution, ComponentList componentList)
			: base(x, y, resolution, componentList)
		{
			parameterForRasterTypeConvertion1 = components[0].GetHorizontalOffset();
			parameterForRasterTypeConvertion2 = components[0].GetVerticalOffset();
			parameterForRasterTypeConvertion3 = components[0].GetBlocksPerLine();

			parameterForRasterTypeConvertion1Green = components[1].GetHorizontalOffset();
			parameterForRasterTypeConvertion2Green = components[1].GetVerticalOffset();
			bthGreen = components[1].GetBlocksPerLine();

			parameterForRasterTypeConvertion1Blue = components[2].GetHorizontalOffset();
			parameterForRasterTypeConvertion2Blue = components[2].GetVerticalOffset();
			bthBlue = components[2].GetBlocksPerLine();
		}

		/// <summary>
		/// Converts the image tile from planar RGB to RGB format.
		/// </summary>
		/// <param name="scanline">The index of scanline that should be processed.</param>
		/// <param name="offsetY">Image vertical offset (default is 0).</param>
		/// <param name="resolution">Lets to convert and rescale image. Possible values are 1, 2, 4, 8.
		/// 1 means without rescaling, 2 - 2x rescaling, 4 - 4x rescaling, 8 - 8x rescaling.</param>
		/// <param name="readValues">Contains image channels.</param>
		/// <param name="result">Buffer for resulted RGB image.</param>
		/// <param name="colorTransform">Provides color conversions.</param>
		internal override void ConvertTile(int scanline, int offsetY, int resolution, int[][] readValues, byte[] result, ColorTransform colorTransform)
		{
			//get values for RGB channels
			int[] redArray = readValues[0];
			int[] greenArray = readValues[1];
			int[] blueArray = readValues[2];
			//buffer for color transform
			byte[] rgb = null;
			int x;
			int y;

			if ( resolution != 1 )
			{
				if ( colorTransform != null )
					rgb = new byte[ 3 ];
				//calculate start position of source and destination buffers
				x = scanline % this.GetRowTiling().GetTileCount() * tileWidth / resolution;
				y = scanline / this.GetRowTiling().GetTileCount() * tileLength / resolution - offsetY;
				// The remaining output size is multiplied by the resolution because the loops step through
				// source samples that many at a time, keeping edge tiles inside the image.
				int endX = ( imageWidth - x ) * resolution;
				int endY = ( imageLength - y ) * resolution;
				//destination buffer
				int dest = x * 3;

				for ( int l = 0; l < tileLength && l < endY; l += resolution )
				{
					//source line indexes
					int redLine = ( ( l >> parameterForRasterTypeConvertion2 ) << parameterForRasterTypeConvertion3 );
					int greenLine = ( ( l >> parameterForRasterTypeConvertion2Green ) << bthGreen );
					int blueLine = ( ( l >> parameterForRasterTypeConvertion2Blue ) << bthBlue );

					int k;
					for ( k = 0; k < tileWidth && k < endX; k += resolution )
					{
						//get pixel
						int red = redArray[redLine + ( k >> parameterForRasterTypeConvertion1 )] >> 8;
						if ( red < 0 )
							red = 0;
						else if ( red > 255 )
							red = 255;

						int green = greenArray[greenLine + ( k >> parameterForRasterTypeConvertion1Green )] >> 8;
						if ( green < 0 )
							green = 0;
						else if ( green > 255 )
							green = 255;

						int blue = blueArray[blueLine + ( k >> parameterForRasterTypeConvertion1Blue )] >> 8;
						if ( blue < 0 )
							blue = 0;
						else if ( blue > 255 )
							blue = 255;

						//set pixel
						if ( colorTransform != null )
						{
							rgb[0] = (byte)red;
							rgb[1] = (byte)green;
							rgb[2] = (byte)blue;
							colorTransform.Transform8bitVector( rgb, 0, 1, result, dest );
						}
						else
						{
							// Without a transform the channels are written blue, green, red, which
							// matches the BGR order used by the other converters.
							result[dest] = (byte)blue;
							result[dest + 1] = (byte)green;
							result[dest + 2] = (byte)red;
						}
						dest += 3;
					}
					//next line
					dest += lineLength - ( k / resolution ) * 3;
				}
			}
			else
			{
				//calculate start position of source and destination buffers
				x = scanline % this.GetRowTiling().GetTileCount() * tileWidth;
				y = scanline / this.GetRowTiling().GetTileCount() * tileLength - offsetY;
				int endX = imageWidth - x;
				int endY = imageLength - y;
				// loopCount limits each line to the remaining image width, so edge tiles do not
				// overrun the line.
				int loopCount = Math.Min( endX, tileWidth );
				if ( colorTransform != null )
					rgb = new byte[ 3 * loopCount ];

				//destination buffer
				int dest = x * 3;

				for ( int l = 0; l < tileLength && l < endY; l++ )
				{
					//source line indexes
					int redLine = ( ( l >> parameterForRasterTypeConvertion2 ) << parameterForRasterTypeConvertion3 );
					int greenLine = ( ( l >> parameterForRasterTypeConvertion2Green ) << bthGreen );
					int blueLine = ( ( l >> parameterForRasterTypeConvertion2Blue ) << bthBlue );

					if ( colorTransform != null )
					{
						for ( int k = 0; k < loopCount; k++ )
						{
							//get pixel
							int red = redArray[redLine + ( k >> parameterForRasterTypeConvertion1 )] >> 8;
							if ( red < 0 )
								red = 0;
							else if ( red > 255 )
								red = 255;

							int green = greenArray[greenLine + ( k >> parameterForRasterTypeConvertion1Green )] >> 8;
							if ( green < 0 )
								green = 0;
							else if ( green > 255 )
								green = 255;

							int blue = blueArray[blueLine + ( k >> parameterForRasterTypeConvertion1Blue )] >> 8;
							if ( blue < 0 )
								blue = 0;
							else if ( blue > 255 )
								blue = 255;

							//set pixel components
							rgb[k * 3] = (byte)red;
							rgb[k * 3 + 1] = (byte)green;
							rgb[k * 3 + 2] = (byte)blue;
						}

						// set all pixels
						colorTransform.Transform8bitVector( rgb, 0, loopCount, result, dest );
						dest += 3 * loopCount;
					}
					else
					{
						for ( int k = 0; k < loopCount; k++ )
						{
							//get pixel
							int red = redArray[redLine + ( k >> parameterForRasterTypeConvertion1 )] >> 8;
							if ( red < 0 )
								red = 0;
							else if ( red > 255 )
								red = 255;

							int green = greenArray[greenLine + ( k >> parameterForRasterTypeConvertion1Green )] >> 8;
							if ( green < 0 )
								green = 0;
							else if ( green > 255 )
								green = 255;

							int blue = blueArray[blueLine + ( k >> parameterForRasterTypeConvertion1Blue )] >> 8;
							if ( blue < 0 )
								blue = 0;
							else if ( blue > 255 )
								blue = 255;

							result[dest] = (byte)blue;
							result[dest + 1] = (byte)green;
							result[dest + 2] = (byte)red;
							dest += 3;
						}
					}
					dest += lineLength - loopCount * 3; //next line
				}
			}
		}
	}
}
