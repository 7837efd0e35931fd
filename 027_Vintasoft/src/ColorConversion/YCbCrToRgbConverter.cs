/*
 * Converts one 16-by-16 luma block with 8-by-8 Cb and Cr blocks into 3-byte pixels using integer
 * fixed-point arithmetic, each chroma sample covering a 2-by-2 pixel square. Without a transform
 * it writes blue, green and red in that byte order. With a ColorTransform it collects red, green
 * and blue and lets Transform8bitVector write the output. It stores no shifts and uses fixed
 * layouts: luma rows of 16 samples and chroma rows of 8. Scale 1 converts every pixel; other
 * scales emit one pixel per 8-by-8 area, at most four per block.
 */
using System;
using Vintasoft.Imaging.ColorManagement;

namespace ColorConversion
{
	internal class YCbCrToRgbConverter : BlockColorConverterBase
	{
		internal YCbCrToRgbConverter(int width, int height, int stride, ComponentList components) : base(width, height, stride, components)
		{
		}

		internal override void Convert(int blockIndex, int rowOffset, int scale, int[][] samples, byte[] output, ColorTransform transform)
		{
			int[] luma = samples[0];
			int[] blueChroma = samples[1];
			int[] redChroma = samples[2];
			int blueTerm = 0;
			int greenTerm = 0;
			int redTerm = 0;
			byte[] buffer = null;
			if (scale == 1)
			{
				int left = blockIndex % this.GetWidestComponent().GetMcusPerLine() * mcuWidth;
				int top = blockIndex / this.GetTallestComponent().GetMcusPerLine() * mcuHeight - rowOffset;
				int remainingWidth = pixelWidth - left;
				int remainingHeight = pixelHeight - top;
				// Clipping uses a fixed 16 rather than mcuWidth and mcuHeight; an edge block with
				// 5 columns left converts 5.
				int width = Math.Min(remainingWidth, 16);
				int height = Math.Min(remainingHeight, 16);
				int position = left * 3;
				if (transform != null)
				{
					buffer = new byte[3 * width];
				}
				for (int i = 0; i < height; i++)
				{
					for (int j = 0; j < width; j++)
					{
						// Multiplying by 256 puts luma on the same scale as the chroma products
						// below, whose sums are shifted right by 16. 16711680 is 255 << 16, the
						// ceiling, and a sample of 32768 gives 128 << 16.
						int lumaValue = luma[(i << 4) + j] * 256;
						if (lumaValue < 0)
						{
							lumaValue = 0;
						}
						else if (lumaValue > 16711680)
						{
							lumaValue = 16711680;
						}
						// Chroma terms are computed on even columns and reused for the following
						// odd column, so each pixel pair shares one Cb and Cr. The i >> 1 in the
						// index makes pairs of rows share them too.
						if ((j & 1) == 0)
						{
							// Subtracting 32768 (128 << 8) centres chroma on zero, and the clamp
							// keeps it between -128 << 8 and 127 << 8.
							int cb = blueChroma[(i >> 1 << 3) + (j >> 1)] - 32768;
							if (cb < -32768)
							{
								cb = -32768;
							}
							else if (cb > 32512)
							{
								cb = 32512;
							}
							int cr = redChroma[(i >> 1 << 3) + (j >> 1)] - 32768;
							if (cr < -32768)
							{
								cr = -32768;
							}
							else if (cr > 32512)
							{
								cr = 32512;
							}
							// 454, 88, 183 and 359 are 256 times 1.772, 0.344136, 0.714136 and
							// 1.402, rounded, the same factors CmykSamplingConverter uses. The
							// products stay near 1.5e7 at most, far from int overflow.
							blueTerm = 454 * cb;
							greenTerm = 88 * cb + 183 * cr;
							redTerm = 359 * cr;
						}
						// Example: luma 8388608 and cr 8192 (32 levels above centre) give redTerm
						// 2940928 and redSum 11329536, which >> 16 is 172.
						int redSum = lumaValue + redTerm;
						byte red;
						if (redSum >= 16711680)
						{
							red = byte.MaxValue;
						}
						else if (redSum <= 0)
						{
							red = 0;
						}
						else
						{
							red = (byte)(redSum >> 16);
						}
						// Green subtracts both chroma terms, matching G = Y - 0.344 Cb - 0.714 Cr.
						int greenSum = lumaValue - greenTerm;
						byte green;
						if (greenSum >= 16711680)
						{
							green = byte.MaxValue;
						}
						else if (greenSum <= 0)
						{
							green = 0;
						}
						else
						{
							green = (byte)(greenSum >> 16);
						}
						int blueSum = lumaValue + blueTerm;
						byte blue;
						if (blueSum >= 16711680)
						{
							blue = byte.MaxValue;
						}
						else if (blueSum <= 0)
						{
							blue = 0;
						}
						else
						{
							blue = (byte)(blueSum >> 16);
						}
						// The buffer holds R, G and B in that order, the reverse of the direct
						// write, so the transform receives red first.
						if (transform != null)
						{
							buffer[3 * j] = red;
							buffer[3 * j + 1] = green;
							buffer[3 * j + 2] = blue;
						}
						else
						{
							output[position + 2] = red;
							output[position + 1] = green;
							output[position] = blue;
							position += 3;
						}
					}
					if (transform != null)
					{
						// Position is not advanced per pixel on this branch, so one full stride
						// reaches the next row.
						transform.Transform8bitVector(buffer, 0, width, output, position);
						position += outputStride;
					}
					else
					{
						position += outputStride - width * 3;
					}
				}
				return;
			}
			if (transform != null)
			{
				buffer = new byte[3];
			}
			int scaledLeft = blockIndex % this.GetWidestComponent().GetMcusPerLine() * mcuWidth / scale;
			int scaledTop = blockIndex / this.GetTallestComponent().GetMcusPerLine() * mcuHeight / scale - rowOffset;
			int limitX = (pixelWidth - scaledLeft) * 8;
			int limitY = (pixelHeight - scaledTop) * 8;
			int scaledPosition = scaledLeft * 3;
			// Reduced path: k and l take only 0 and 8, giving up to four pixels. Each comes from
			// the top-left luma sample of its 8-by-8 area and the chroma sample at half those
			// coordinates; (8, 8) reads luma 136 and chroma 36.
			for (int k = 0; k < 16; k += 8)
			{
				if (k >= limitY)
				{
					break;
				}
				int l;
				for (l = 0; l < 16; l += 8)
				{
					if (l >= limitX)
					{
						break;
					}
					int lumaValue = luma[(k << 4) + l] * 256;
					if (lumaValue < 0)
					{
						lumaValue = 0;
					}
					else if (lumaValue > 16711680)
					{
						lumaValue = 16711680;
					}
					int cb = blueChroma[(k >> 1 << 3) + (l >> 1)] - 32768;
					if (cb < -32768)
					{
						cb = -32768;
					}
					else if (cb > 32512)
					{
						cb = 32512;
					}
					int cr = redChroma[(k >> 1 << 3) + (l >> 1)] - 32768;
					if (cr < -32768)
					{
						cr = -32768;
					}
					else if (cr > 32512)
					{
						cr = 32512;
					}
					blueTerm = 454 * cb;
					greenTerm = 88 * cb + 183 * cr;
					redTerm = 359 * cr;
					int redSum = lumaValue + redTerm;
					byte red;
					if (redSum >= 16711680)
					{
						red = byte.MaxValue;
					}
					else if (redSum <= 0)
					{
						red = 0;
					}
					else
					{
						red = (byte)(redSum >> 16);
					}
					int greenSum = lumaValue - greenTerm;
					byte green;
					if (greenSum >= 16711680)
					{
						green = byte.MaxValue;
					}
					else if (greenSum <= 0)
					{
						green = 0;
					}
					else
					{
						green = (byte)(greenSum >> 16);
					}
					int blueSum = lumaValue + blueTerm;
					byte blue;
					if (blueSum >= 16711680)
					{
						blue = byte.MaxValue;
					}
					else if (blueSum <= 0)
					{
						blue = 0;
					}
					else
					{
						blue = (byte)(blueSum >> 16);
					}
					if (transform != null)
					{
						buffer[0] = red;
						buffer[1] = green;
						buffer[2] = blue;
						// One pixel per call, through the 3-byte buffer.
						transform.Transform8bitVector(buffer, 0, 1, output, scaledPosition);
					}
					else
					{
						output[scaledPosition + 2] = red;
						output[scaledPosition + 1] = green;
						output[scaledPosition] = blue;
					}
					scaledPosition += 3;
				}
				// l exits at 8 times the pixel count, so l / 8 * 3 is the bytes written this row.
				scaledPosition += outputStride - l / 8 * 3;
			}
		}
	}
}
