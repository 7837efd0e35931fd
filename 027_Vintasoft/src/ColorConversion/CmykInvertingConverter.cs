/*
 * Turns one decoded block of four components into 3-byte pixels. Each sample is shifted right by 8
 * bits, subtracted from 255 and clamped to 0..255. The four values then become one pixel through
 * the base's CmykToRgb or, when a ColorTransform is given, through its Transform8bitVector. The
 * constructor caches each component's shifts, and Convert uses them to map a pixel to its sample.
 * Convert has a full-resolution path for scale 1 and a reduced path that emits one pixel per
 * 8-by-8 area; both clip the block to pixelWidth and pixelHeight and step through output by
 * outputStride.
 */
using System;
using Vintasoft.Imaging.ColorManagement;

namespace ColorConversion
{
	internal class CmykInvertingConverter : BlockColorConverterBase
	{
		private readonly int xShift0;

		private readonly int yShift0;

		private readonly int rowShift0;

		private readonly int xShift1;

		private readonly int yShift1;

		private readonly int rowShift1;

		private readonly int xShift2;

		private readonly int yShift2;

		private readonly int rowShift2;

		private readonly int xShift3;

		private readonly int yShift3;

		private readonly int rowShift3;

		internal CmykInvertingConverter(int width, int height, int stride, ComponentList components) : base(width, height, stride, components)
		{
			this.xShift0 = this.imageComponents[0].GetColumnShift();
			this.yShift0 = this.imageComponents[0].GetRowShift();
			this.rowShift0 = this.imageComponents[0].GetRowIndexShift();
			this.xShift1 = this.imageComponents[1].GetColumnShift();
			this.yShift1 = this.imageComponents[1].GetRowShift();
			this.rowShift1 = this.imageComponents[1].GetRowIndexShift();
			this.xShift2 = this.imageComponents[2].GetColumnShift();
			this.yShift2 = this.imageComponents[2].GetRowShift();
			this.rowShift2 = this.imageComponents[2].GetRowIndexShift();
			this.xShift3 = this.imageComponents[3].GetColumnShift();
			this.yShift3 = this.imageComponents[3].GetRowShift();
			this.rowShift3 = this.imageComponents[3].GetRowIndexShift();
		}

		/// <summary>
		/// Four inverted components go in and 3-byte pixels come out. Without a transform the
		/// base's CmykToRgb routine does the conversion and writes BGR.
		/// </summary>
		internal override void Convert(int blockIndex, int rowOffset, int scale, int[][] samples, byte[] output, ColorTransform transform)
		{
			int[] cyanSamples = samples[0];
			int[] magentaSamples = samples[1];
			int[] yellowSamples = samples[2];
			int[] blackSamples = samples[3];
			int cyan = 0;
			int magenta = 0;
			int yellow = 0;
			byte[] buffer = null;
			if (scale == 1)
			{
				// The column of the block comes from blockIndex modulo the widest component's
				// blocks per line, and the row from the division by the tallest component's count.
				// With 7 per line, blockIndex 13 and mcuWidth 16, left = 6*16 = 96 and top =
				// 1*mcuHeight - rowOffset.
				int left = blockIndex % this.GetWidestComponent().GetMcusPerLine() * mcuWidth;
				int top = blockIndex / this.GetTallestComponent().GetMcusPerLine() * mcuHeight - rowOffset;
				int remainingWidth = pixelWidth - left;
				int remainingHeight = pixelHeight - top;
				// Right-edge clip: with pixelWidth 100 and left 96, only 4 columns are converted.
				int width = Math.Min(remainingWidth, mcuWidth);
				if (transform != null)
				{
					// One packed CMYK row at 4 bytes per pixel, handed to the transform in a
					// single call per row.
					buffer = new byte[4 * width];
				}
				// Position starts at column left in the first output row and never adds top, which
				// only limits how many rows run.
				int position = left * 3;
				for (int i = 0; i < mcuHeight; i++)
				{
					// Rows past pixelHeight end the loop; a remainingHeight of zero or less writes
					// nothing.
					if (i >= remainingHeight)
					{
						break;
					}
					// Row base for each component: the pixel row reduced by yShift, times
					// 2^rowShift stored samples per row.
					int cyanRow = i >> this.yShift0 << this.rowShift0;
					int magentaRow = i >> this.yShift1 << this.rowShift1;
					int yellowRow = i >> this.yShift2 << this.rowShift2;
					int blackRow = i >> this.yShift3 << this.rowShift3;
					for (int j = 0; j < width; j++)
					{
						// Worked value: sample 16384 >> 8 = 64 gives 191, while sample -512 >> 8 =
						// -2 gives 257, which is clamped to 255.
						cyan = 255 - (cyanSamples[cyanRow + (j >> this.xShift0)] >> 8);
						if (cyan < 0)
						{
							cyan = 0;
						}
						else if (cyan > 255)
						{
							cyan = 255;
						}
						magenta = 255 - (magentaSamples[magentaRow + (j >> this.xShift1)] >> 8);
						if (magenta < 0)
						{
							magenta = 0;
						}
						else if (magenta > 255)
						{
							magenta = 255;
						}
						yellow = 255 - (yellowSamples[yellowRow + (j >> this.xShift2)] >> 8);
						if (yellow < 0)
						{
							yellow = 0;
						}
						else if (yellow > 255)
						{
							yellow = 255;
						}
						int black = 255 - (blackSamples[blackRow + (j >> this.xShift3)] >> 8);
						if (black < 0)
						{
							black = 0;
						}
						else if (black > 255)
						{
							black = 255;
						}
						if (transform != null)
						{
							buffer[j * 4] = (byte)cyan;
							buffer[j * 4 + 1] = (byte)magenta;
							buffer[j * 4 + 2] = (byte)yellow;
							buffer[j * 4 + 3] = (byte)black;
						}
						else
						{
							BlockColorConverterBase.CmykToRgb(cyan, magenta, yellow, black, out output[position + 2], out output[position + 1], out output[position]);
							position += 3;
						}
					}
					if (transform != null)
					{
						// The transform converts the whole row from the buffer, and position then
						// advances by 3 bytes per pixel, the width it is expected to fill.
						transform.Transform8bitVector(buffer, 0, width, output, position);
						position += 3 * width;
					}
					// Moves from the end of the written row to column left of the next row: with
					// outputStride 300 and width 16, 48 bytes are written and 252 are added.
					position += outputStride - width * 3;
				}
				return;
			}
			if (transform != null)
			{
				buffer = new byte[4];
			}
			// Reduced path: the origin is divided by scale, but sampling steps by 8 in block
			// coordinates, so each 8-by-8 area yields one output pixel from its top-left sample.
			int scaledLeft = blockIndex % this.GetWidestComponent().GetMcusPerLine() * mcuWidth / scale;
			int scaledTop = blockIndex / this.GetTallestComponent().GetMcusPerLine() * mcuHeight / scale - rowOffset;
			// The limits are the remaining output pixels times 8, so they compare directly with k
			// and l. With pixelWidth 13 and scaledLeft 12, limitX is 8 and only l = 0 is written.
			int limitX = (pixelWidth - scaledLeft) * 8;
			int limitY = (pixelHeight - scaledTop) * 8;
			int scaledPosition = scaledLeft * 3;
			for (int k = 0; k < mcuHeight; k += 8)
			{
				if (k >= limitY)
				{
					break;
				}
				int cyanRow = k >> this.yShift0 << this.rowShift0;
				int magentaRow = k >> this.yShift1 << this.rowShift1;
				int yellowRow = k >> this.yShift2 << this.rowShift2;
				int blackRow = k >> this.yShift3 << this.rowShift3;
				int l;
				for (l = 0; l < mcuWidth; l += 8)
				{
					if (l >= limitX)
					{
						break;
					}
					cyan = 255 - (cyanSamples[cyanRow + (l >> this.xShift0)] >> 8);
					if (cyan < 0)
					{
						cyan = 0;
					}
					else if (cyan > 255)
					{
						cyan = 255;
					}
					magenta = 255 - (magentaSamples[magentaRow + (l >> this.xShift1)] >> 8);
					if (magenta < 0)
					{
						magenta = 0;
					}
					else if (magenta > 255)
					{
						magenta = 255;
					}
					yellow = 255 - (yellowSamples[yellowRow + (l >> this.xShift2)] >> 8);
					if (yellow < 0)
					{
						yellow = 0;
					}
					else if (yellow > 255)
					{
						yellow = 255;
					}
					int black = 255 - (blackSamples[blackRow + (l >> this.xShift3)] >> 8);
					if (black < 0)
					{
						black = 0;
					}
					else if (black > 255)
					{
						black = 255;
					}
					if (transform != null)
					{
						buffer[0] = (byte)cyan;
						buffer[1] = (byte)magenta;
						buffer[2] = (byte)yellow;
						buffer[3] = (byte)black;
						// One pixel per call, through the 4-byte buffer.
						transform.Transform8bitVector(buffer, 0, 1, output, scaledPosition);
					}
					else
					{
						BlockColorConverterBase.CmykToRgb(cyan, magenta, yellow, black, out output[scaledPosition + 2], out output[scaledPosition + 1], out output[scaledPosition]);
					}
					scaledPosition += 3;
				}
				// On exit l is 8 times the number of pixels written, so l / 8 * 3 is the bytes
				// this row wrote. A 16-wide block with both pixels written exits at l = 16 and
				// subtracts 6.
				scaledPosition += outputStride - l / 8 * 3;
			}
		}
	}
}
