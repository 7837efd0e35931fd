/*
 * Copies one decoded block of two components into 2-byte pixels. Each sample is shifted right by 8
 * and clamped to 0..255, with no color conversion and no transform allowed. Convert has a
 * full-resolution path for scale 1 and, for other scales, a path that takes one sample per 8-by-8
 * area. Both paths clip to pixelWidth and pixelHeight and move between rows by outputStride.
 */
using System;
using Vintasoft.Imaging.ColorManagement;

namespace ColorConversion
{
	internal class TwoChannelConverter : BlockColorConverterBase
	{
		private readonly int xShift0;

		private readonly int yShift0;

		private readonly int rowShift0;

		private readonly int xShift1;

		private readonly int yShift1;

		private readonly int rowShift1;

		internal TwoChannelConverter(int width, int height, int stride, ComponentList components) : base(width, height, stride, components)
		{
			// Per-component shifts are read once here so the per-pixel loops only do shifts. Index
			// 0 must exist in imageComponents.
			this.xShift0 = this.imageComponents[0].GetColumnShift();
			this.yShift0 = this.imageComponents[0].GetRowShift();
			this.rowShift0 = this.imageComponents[0].GetRowIndexShift();
			// Index 1 is read as well, so two components must be present.
			this.xShift1 = this.imageComponents[1].GetColumnShift();
			this.yShift1 = this.imageComponents[1].GetRowShift();
			this.rowShift1 = this.imageComponents[1].GetRowIndexShift();
		}

		internal override void Convert(int blockIndex, int rowOffset, int scale, int[][] samples, byte[] output, ColorTransform transform)
		{
			// Any non-null transform throws, so two-channel data is never passed to one.
			if (transform != null)
			{
				throw new InvalidOperationException();
			}
			int[] firstSamples = samples[0];
			int[] secondSamples = samples[1];
			if (scale == 1)
			{
				// Block origin in full-resolution pixels. The column is the block index modulo the
				// blocks per row, times the block width mcuWidth.
				int left = blockIndex % this.GetWidestComponent().GetMcusPerLine() * mcuWidth;
				// The row origin uses the tallest component's blocks per line. It only clips rows,
				// since position starts in the first output row.
				int top = blockIndex / this.GetTallestComponent().GetMcusPerLine() * mcuHeight - rowOffset;
				int remainingWidth = pixelWidth - left;
				int remainingHeight = pixelHeight - top;
				// Blocks on the right edge are clipped so no pixel past pixelWidth is written.
				int width = Math.Min(remainingWidth, mcuWidth);
				// At two bytes per pixel, the block starts left * 2 bytes into the row.
				int position = left * 2;
				for (int i = 0; i < mcuHeight; i++)
				{
					if (i >= remainingHeight)
					{
						break;
					}
					// Each component's row base: with yShift 1 and rowShift 3, pixel rows 4 and 5
					// both start at sample 16.
					int firstRow = i >> this.yShift0 << this.rowShift0;
					int secondRow = i >> this.yShift1 << this.rowShift1;
					for (int j = 0; j < width; j++)
					{
						// Example: 51200 >> 8 = 200 is kept, while -256 >> 8 = -1 becomes 0.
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
						// Component 0 is written first, then component 1, with no reordering.
						output[position] = (byte)first;
						output[position + 1] = (byte)second;
						position += 2;
					}
					// With outputStride 200 and width 16, 32 bytes are written and 168 are added
					// to reach column left of the next row.
					position += outputStride - width * 2;
				}
				return;
			}
			// Scaled origin: left and top are divided by scale, while k and l step 8 block samples
			// per output pixel.
			int scaledLeft = blockIndex % this.GetWidestComponent().GetMcusPerLine() * mcuWidth / scale;
			int scaledTop = blockIndex / this.GetTallestComponent().GetMcusPerLine() * mcuHeight / scale - rowOffset;
			// With pixelHeight 10 and scaledTop 9, limitY is 8, so only k = 0 is emitted.
			int limitX = (pixelWidth - scaledLeft) * 8;
			int limitY = (pixelHeight - scaledTop) * 8;
			int scaledPosition = scaledLeft * 2;
			for (int k = 0; k < mcuHeight; k += 8)
			{
				if (k >= limitY)
				{
					break;
				}
				int firstRow = k >> this.yShift0 << this.rowShift0;
				int secondRow = k >> this.yShift1 << this.rowShift1;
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
					output[scaledPosition] = (byte)first;
					output[scaledPosition + 1] = (byte)second;
					scaledPosition += 2;
				}
				// l / 8 * 2 is the bytes this row wrote, since l exits at 8 times the pixel count.
				scaledPosition += outputStride - l / 8 * 2;
			}
		}
	}
}
