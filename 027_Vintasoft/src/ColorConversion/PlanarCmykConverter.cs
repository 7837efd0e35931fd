using Vintasoft.Imaging.ColorManagement;

namespace ColorConversion
{
	/// <summary>
	/// This class converts image's color space from YCCK to RGB.
	/// </summary>
	internal class PlanarCmykConverter : ResamplingContext
	{
		/// <summary>
		/// Parameters that are used for conversion between raster types.
		/// </summary>
		private readonly int parameterForRasterTypeConvertion1;
		/// <summary>
		/// These shifts serve the first channel; the other three have their own, so the channels
		/// may have different sampling factors.
		/// </summary>
		private readonly int parameterForRasterTypeConvertion2;
		private readonly int parameterForRasterTypeConvertion3;
		private readonly int parameterForRasterTypeConvertion1A;
		private readonly int parameterForRasterTypeConvertion2A;
		private readonly int bthA;
		private readonly int parameterForRasterTypeConvertion1B;
		private readonly int parameterForRasterTypeConvertion2B;
		private readonly int bthB;
		private readonly int parameterForRasterTypeConvertion1Alpha;
		private readonly int parameterForRasterTypeConvertion2Alpha;
		private readonly int bthAlpha;

		/// <summary>
		/// Constructor for initialization of internal variables.
		/// </summary>
		/// <param name="x">Width of converted image.</param>
		/// <param name="y">Height of converted image.</param>
		/// <param name="resolution">The scale that shows how many times the source image 
		/// is larger than the destination image.</param>
		/// <param name="componentList">Components of converted image.</param>
		internal PlanarCmykConverter(int x, int y, int resolution, ComponentList componentList)
			: base(x, y, resolution, componentList)
		{
			parameterForRasterTypeConvertion1 = components[0].GetHorizontalOffset();
			parameterForRasterTypeConvertion2 = components[0].GetVerticalOffset();
			parameterForRasterTypeConvertion3 = components[0].GetBlocksPerLine();

			parameterForRasterTypeConvertion1A = components[1].GetHorizontalOffset();
			parameterForRasterTypeConvertion2A = components[1].GetVerticalOffset();
			bthA = components[1].GetBlocksPerLine();

			parameterForRasterTypeConvertion1B = components[2].GetHorizontalOffset();
			parameterForRasterTypeConvertion2B = components[2].GetVerticalOffset();
			bthB = components[2].GetBlocksPerLine();

			parameterForRasterTypeConvertion1Alpha = components[3].GetHorizontalOffset();
			parameterForRasterTypeConvertion2Alpha = components[3].GetVerticalOffset();
			bthAlpha = components[3].GetBlocksPerLine();
		}

		/// <summary>
		/// Converts the image tile from YCCK to RGB format.
		/// </summary>
		/// <param name="scanline">The index of scanline that should be processed.</param>
		/// <param name="offsetY">YCCK image vertical offset (default is 0).</param>
		/// <param name="resolution">Lets to convert and rescale image. Possible values are 1, 2, 4, 8.
		/// 1 means without rescaling, 2 - 2x rescaling, 4 - 4x rescaling, 8 - 8x rescaling.</param>
		/// <param name="readValues">Buffers for image channels.</param>
		/// <param name="result">Buffer for resulted RGB image.</param>
		/// <param name="colorTransform">Provides color conversions.</param>
		internal override void ConvertTile(int scanline, int offsetY, int resolution, int[][] readValues, byte[] result, ColorTransform colorTransform)
		{
			//get values for YCCK channels
			int[] lArray = readValues[0];
			int[] aArray = readValues[1];
			int[] bArray = readValues[2];
			int[] alphaArray = readValues[3];
			//buffer for color transform
			byte[] rgb = null;
			int x;
			int y;

			if ( resolution != 1 )
			{
				if ( colorTransform != null )
					rgb = new byte[ 4 ];
				//calculate start position of source and destination buffers
				x = scanline % this.GetRowTiling().GetTileCount() * tileWidth / resolution;
				y = scanline / this.GetRowTiling().GetTileCount() * tileLength / resolution - offsetY;
				int endX = ( imageWidth - x ) * resolution;
				int endY = ( imageLength - y ) * resolution;
				//destination buffer
				int dest = x * 3;

				for ( int l = 0; l < tileLength && l < endY; l += resolution )
				{
					// Each channel has its own line index, because the channels may be sampled differently.
					int ll = ( ( l >> parameterForRasterTypeConvertion2 ) << parameterForRasterTypeConvertion3 );
					int llA = ( ( l >> parameterForRasterTypeConvertion2A ) << bthA );
					int llB = ( ( l >> parameterForRasterTypeConvertion2B ) << bthB );
					int llAlpha = ( ( l >> parameterForRasterTypeConvertion2Alpha ) << bthAlpha );

					int k;
					for ( k = 0; k < tileWidth && k < endX; k += resolution )
					{
						int index = ll + ( k >> parameterForRasterTypeConvertion1 );
						//get pixel
						int l1 = lArray[index] * 256;
						if ( l1 < 0 )
							l1 = 0;
						else if ( l1 > 16711680 )
							l1 = 16711680;

						// The two chroma channels are centred on 32768 and clamped; these bounds
						// keep the products below from overflowing int.
						int a = aArray[llA + ( k >> parameterForRasterTypeConvertion1A )] - 32768;
						if ( a < -32768 )
							a = -32768;
						else if ( a > 32512 )
							a = 32512;

						int b = bArray[llB + ( k >> parameterForRasterTypeConvertion1B )] - 32768;
						if ( b < -32768 )
							b = -32768;
						else if ( b > 32512 )
							b = 32512;

						// The fourth channel is reduced to 8 bits and passed through unchanged as
						// the K value.
						int aa = alphaArray[llAlpha + ( k >> parameterForRasterTypeConvertion1Alpha )] >> 8;
						if ( aa < 0 )
							aa = 0;
						else if ( aa > 255 )
							aa = 255;
						byte alphaChannelValue = (byte) aa;

						//convert color to CMY
						int r;
						// The fixed-point weighted sums produce the inverted color channels: a sum
						// at or above 255 << 16 gives 0, a sum at or below zero gives 255. For
						// example, l1 = 128 << 16 with b = 0 gives 255 - 128 = 127.
						int tmp = l1 + 359 * b;
						if ( tmp >= 16711680 )
							r = 0;
						else if ( tmp <= 0 )
							r = 255;
						else
							r = 255 - ( tmp >> 16 );

						int g;
						tmp = l1 - 88 * a - 183 * b;
						if ( tmp >= 16711680 )
							g = 0;
						else if ( tmp <= 0 )
							g = 255;
						else
							g = 255 - ( tmp >> 16 );

						int bb;
						tmp = l1 + 454 * a;
						if ( tmp >= 16711680 )
							bb = 0;
						else if ( tmp <= 0 )
							bb = 255;
						else
							bb = 255 - ( tmp >> 16 );

						//set pixel
						if ( colorTransform != null )
						{
							rgb[0] = (byte)r;
							rgb[1] = (byte)g;
							rgb[2] = (byte)bb;
							rgb[3] = alphaChannelValue;
							colorTransform.Transform8bitVector( rgb, 0, 1, result, dest );
						}
						else
						{
							// The three computed values and K go through the same CMYK-to-BGR
							// routine as the CMYK converter.
							ResamplingContext.ConvertCmykToRgb( r, g, bb, alphaChannelValue, out result[dest + 2], out result[dest + 1], out result[dest] );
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
				int loopCount = System.Math.Min( endX, tileWidth );
				if ( colorTransform != null )
					rgb = new byte[ 4 * loopCount ];

				//destination buffer
				int dest = x * 3;

				for ( int l = 0; l < tileLength && l < endY; l++ )
				{
					int ll = ( ( l >> parameterForRasterTypeConvertion2 ) << parameterForRasterTypeConvertion3 );
					int llA = ( ( l >> parameterForRasterTypeConvertion2A ) << bthA );
					int llB = ( ( l >> parameterForRasterTypeConvertion2B ) << bthB );
					int llAlpha = ( ( l >> parameterForRasterTypeConvertion2Alpha ) << bthAlpha );

					if ( colorTransform != null )
					{
						for ( int k = 0; k < loopCount; k++ )
						{
							//get pixel
							int index = ll + ( k >> parameterForRasterTypeConvertion1 );
							int l1 = lArray[index] * 256;
							if ( l1 < 0 )
								l1 = 0;
							else if ( l1 > 16711680 )
								l1 = 16711680;

							int a = aArray[llA + ( k >> parameterForRasterTypeConvertion1A )] - 32768;
							if ( a < -32768 )
								a = -32768;
							else if ( a > 32512 )
								a = 32512;

							int b = bArray[llB + ( k >> parameterForRasterTypeConvertion1B )] - 32768;
							if ( b < -32768 )
								b = -32768;
							else if ( b > 32512 )
								b = 32512;

							int aa = alphaArray[llAlpha + ( k >> parameterForRasterTypeConvertion1Alpha )] >> 8;
							if ( aa < 0 )
								aa = 0;
							else if ( aa > 255 )
								aa = 255;

							//convert color to CMY
							int r;
							int tmp = l1 + 359 * b;
							if ( tmp >= 16711680 )
								r = 0;
							else if ( tmp <= 0 )
								r = 255;
							else
								r = 255 - ( tmp >> 16 );

							int g;
							tmp = l1 - 88 * a - 183 * b;
							if ( tmp >= 16711680 )
								g = 0;
							else if ( tmp <= 0 )
								g = 255;
							else
								g = 255 - ( tmp >> 16 );

							int bb;
							tmp = l1 + 454 * a;
							if ( tmp >= 16711680 )
								bb = 0;
							else if ( tmp <= 0 )
								bb = 255;
							else
								bb = 255 - ( tmp >> 16 );

							//set pixel components
							rgb[k * 4] = (byte)r;
							rgb[k * 4 + 1] = (byte)g;
							rgb[k * 4 + 2] = (byte)bb;
							rgb[k * 4 + 3] = (byte)aa;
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
							int index = ll + ( k >> parameterForRasterTypeConvertion1 );
							int l1 = lArray[index] * 256;
							if ( l1 < 0 )
								l1 = 0;
							else if ( l1 > 16711680 )
								l1 = 16711680;

							int a = aArray[llA + ( k >> parameterForRasterTypeConvertion1A )] - 32768;
							if ( a < -32768 )
								a = -32768;
							else if ( a > 32512 )
								a = 32512;

							int b = bArray[llB + ( k >> parameterForRasterTypeConvertion1B )] - 32768;
							if ( b < -32768 )
								b = -32768;
							else if ( b > 32512 )
								b = 32512;

							int aa = alphaArray[llAlpha + ( k >> parameterForRasterTypeConvertion1Alpha )] >> 8;
							if ( aa < 0 )
								aa = 0;
							else if ( aa > 255 )
								aa = 255;

							//convert color to CMY
							int r;
							int tmp = l1 + 359 * b;
							if ( tmp >= 16711680 )
								r = 0;
							else if ( tmp <= 0 )
								r = 255;
							else
								r = 255 - ( tmp >> 16 );

							int g;
							tmp = l1 - 88 * a - 183 * b;
							if ( tmp >= 16711680 )
								g = 0;
							else if ( tmp <= 0 )
								g = 255;
							else
								g = 255 - ( tmp >> 16 );

							int bb;
							tmp = l1 + 454 * a;
							if ( tmp >= 16711680 )
								bb = 0;
							else if ( tmp <= 0 )
								bb = 255;
							else
								bb = 255 - ( tmp >> 16 );

							ResamplingContext.ConvertCmykToRgb( r, g, bb, aa, out result[dest + 2], out result[dest + 1], out result[dest] );
							dest += 3;
						}
					}
					// dest has already moved past loopCount pixels, so adding the rest of the line
					// length aligns the next line with the tile's left column.
					dest += lineLength - loopCount * 3; //next line
				}
			}
		}
	}
}
