/*
 * Turns one decoded block of four components into 3-byte pixels. The first three samples are
 * treated as luma and two chroma values and the fourth as inverted black. The four ink bytes then
 * go to the base's CmykToRgb or to a ColorTransform. One loop handles every scale by stepping
 * through the block by scale.
 */
using Vintasoft.Imaging.ColorManagement;

namespace ColorConversion
{
	/// <summary>
	/// Needs four components in imageComponents. Caches each one's shifts. Converts YCCK stored inverted, as
	/// Adobe writes it.
	/// </summary>
	internal class CmykSamplingConverter : BlockColorConverterBase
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

		internal CmykSamplingConverter(int width, int height, int stride, ComponentList components) : base(width, height, stride, components)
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
		/// YCbCr to RGB (ITU-T T.871) gives the C, M and Y inks, and K is stored turned over; the
		/// inks go through the base's CmykToRgb routine (or the transform) as in CmykInvertingConverter.
		/// </summary>
		internal override void Convert(int blockIndex, int rowOffset, int scale, int[][] samples, byte[] output, ColorTransform transform)
		{
			// Both scratch arrays are allocated once per call and reused for every pixel of the
			// block.
			byte[] inks = new byte[4];
			int[] v = new int[4];
			// The origin is divided by scale even when scale is 1, so both cases share one loop.
			int left = blockIndex % this.GetWidestComponent().GetMcusPerLine() * mcuWidth / scale;
			int top = blockIndex / this.GetTallestComponent().GetMcusPerLine() * mcuHeight / scale - rowOffset;
			int position = left * 3;
			// The bounds are the remaining output pixels times scale, in block sample units. With
			// scale 2 and 3 rows left, i runs 0, 2 and 4.
			for (int i = 0; i < mcuHeight && i < (pixelHeight - top) * scale; i += scale)
			{
				int j;
				for (j = 0; j < mcuWidth && j < (pixelWidth - left) * scale; j += scale)
				{
					// The shifts are fetched from imageComponents for each sample. v holds the
					// sample shifted right by 8, unclamped; ClampToByte bounds the results.
					for (int c = 0; c < 4; c++)
						v[c] = samples[c][(i >> this.imageComponents[c].GetRowShift() << this.imageComponents[c].GetRowIndexShift()) + (j >> this.imageComponents[c].GetColumnShift())] >> 8;
					// Worked value: v = (100, 128, 128, 50) gives inks 100, 100, 100 and 205,
					// since both chroma terms are zero.
					inks[0] = ColorConstants.ClampToByte(v[0] + 1.402 * (v[2] - 128));
					inks[1] = ColorConstants.ClampToByte(v[0] - 0.344136 * (v[1] - 128) - 0.714136 * (v[2] - 128));
					inks[2] = ColorConstants.ClampToByte(v[0] + 1.772 * (v[1] - 128));
					inks[3] = ColorConstants.ClampToByte(255 - v[3]);
					if (transform != null)
						transform.Transform8bitVector(inks, 0, 1, output, position);
					else
						BlockColorConverterBase.CmykToRgb(inks[0], inks[1], inks[2], inks[3], out output[position + 2], out output[position + 1], out output[position]);
					position += 3;
				}
				// j / scale counts the pixels written. With mcuWidth 16 and scale 2, j exits at
				// 16, so 8 pixels (24 bytes) are taken off the stride.
				position += outputStride - j / scale * 3;
			}
		}
	}
}
