/*
 * Copies one decoded block of three components into 3-byte pixels without any color math. Each
 * sample is shifted right by 8, clamped to 0..255 and stored in component order. The constructor
 * caches each component's shifts so Convert reaches a pixel's sample with shifts only. Convert
 * refuses any ColorTransform. It has a full-resolution path for scale 1 and a path that emits one
 * pixel per 8-by-8 area otherwise, and both clip to pixelWidth and pixelHeight.
 */
using System;
using Vintasoft.Imaging.ColorManagement;

namespace ColorConversion
{
	internal class ThreeChannelConverter : BlockColorConverterBase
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

		/// <summary>
		/// Needs at least three components in imageComponents.
		/// </summary>
		internal ThreeChannelConverter(int width, int height, int stride, ComponentList components) : base(width, height, stride, components)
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
		}

		internal override void Convert(int blockIndex, int rowOffset, int scale, int[][] samples, byte[] output, ColorTransform transform)
		{
			// A non-null transform throws before output is touched.
			if (transform != null)
			{
				throw new InvalidOperationException();
			}
			int[] firstSamples = samples[0];
			int[] secondSamples = samples[1];
			int[] thirdSamples = samples[2];
			if (scale == 1)
			{
				// With 7 blocks per line and blockIndex 13, left is 6 * mcuWidth and top is 1 *
				// mcuHeight - rowOffset. Top only limits rows, because position starts in the
				// first output row.
				int left = blockIndex % this.GetWidestComponent().GetMcusPerLine() * mcuWidth;
				int top = blockIndex / this.GetTallestComponent().GetMcusPerLine() * mcuHeight - rowOffset;
				int remainingWidth = pixelWidth - left;
				int remainingHeight = pixelHeight - top;
				// The right-edge clip keeps writes within pixelWidth; a block with 4 columns left
				// converts 4.
				int width = Math.Min(remainingWidth, mcuWidth);
				int position = left * 3;
				for (int i = 0; i < mcuHeight; i++)
				{
					if (i >= remainingHeight)
					{
						break;
					}
					int firstRow = i >> this.yShift0 << this.rowShift0;
					int secondRow = i >> this.yShift1 << this.rowShift1;
					int thirdRow = i >> this.yShift2 << this.rowShift2;
					for (int j = 0; j < width; j++)
					{
						// Sample 32767 >> 8 = 127 is kept, 70000 >> 8 = 273 is clamped to 255, and
						// negative results become 0.
						int first = firstSamples[firstRow + (j >> this.xShift0)] >> 8;
						if (first < 0)
						{
							first = 0;
						}
						else if (first > 255)
						{
							first = 255;
						}
						int second = secondSamples[secondRow + (j >> this.xShift1)] >> 8;
						if (second < 0)
						{
							second = 0;
						}
						else if (second > 255)
						{
							second = 255;
						}
						int third = thirdSamples[thirdRow + (j >> this.xShift2)] >> 8;
						if (third < 0)
						{
							third = 0;
						}
						else if (third > 255)
						{
							third = 255;
						}
						// Component 0 goes to the lowest byte, with no channel swap.
						output[position] = (byte)first;
						output[position + 1] = (byte)second;
						output[position + 2] = (byte)third;
						position += 3;
					}
					// Jumps to column left of the next output row; with outputStride 300 and width
					// 16, 252 bytes are added.
					position += outputStride - width * 3;
				}
				return;
			}
			// Reduced path: the origin is divided by scale, while k and l step 8 block samples per
			// output pixel, taking each area's top-left sample.
			int scaledLeft = blockIndex % this.GetWidestComponent().GetMcusPerLine() * mcuWidth / scale;
			int scaledTop = blockIndex / this.GetTallestComponent().GetMcusPerLine() * mcuHeight / scale - rowOffset;
			// The limits are the remaining output pixels times 8, so they compare with the 8-step
			// k and l. With pixelWidth 13 and scaledLeft 12, only l = 0 is written.
			int limitX = (pixelWidth - scaledLeft) * 8;
			int limitY = (pixelHeight - scaledTop) * 8;
			int scaledPosition = scaledLeft * 3;
			for (int k = 0; k < mcuHeight; k += 8)
			{
				if (k >= limitY)
				{
					break;
				}
				int firstRow = k >> this.yShift0 << this.rowShift0;
				int secondRow = k >> this.yShift1 << this.rowShift1;
				int thirdRow = k >> this.yShift2 << this.rowShift2;
				int l;
				for (l = 0; l < mcuWidth; l += 8)
				{
					if (l >= limitX)
					{
						break;
					}
					int first = firstSamples[firstRow + (l >> this.xShift0)] >> 8;
					if (first < 0)
					{
						first = 0;
					}
					else if (first > 255)
					{
						first = 255;
					}
					int second = secondSamples[secondRow + (l >> this.xShift1)] >> 8;
					if (second < 0)
					{
						second = 0;
					}
					else if (second > 255)
					{
						second = 255;
					}
					int third = thirdSamples[thirdRow + (l >> this.xShift2)] >> 8;
					if (third < 0)
					{
						third = 0;
					}
					else if (third > 255)
					{
						third = 255;
					}
					output[scaledPosition] = (byte)first;
					output[scaledPosition + 1] = (byte)second;
					output[scaledPosition + 2] = (byte)third;
					scaledPosition += 3;
				}
				// l leaves the loop at 8 times the pixel count, so l / 8 * 3 is the bytes written
				// in this row.
				scaledPosition += outputStride - l / 8 * 3;
			}
		}
	}
}
