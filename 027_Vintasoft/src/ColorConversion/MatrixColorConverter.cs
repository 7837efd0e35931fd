/*
 * Builds a three-component converter that also keeps six double coefficients. The constructor
 * caches the column, row and row-index shifts of components 0 to 2 and copies the coefficients
 * from the caller's array.
 */
using Vintasoft.Imaging.ColorManagement;

namespace ColorConversion
{
	internal class MatrixColorConverter : BlockColorConverterBase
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

		private readonly double coefficient00;

		private readonly double coefficient10;

		private readonly double coefficient20;

		private readonly double coefficient01;

		private readonly double coefficient11;

		private readonly double coefficient21;

		internal MatrixColorConverter(int width, int height, int stride, ComponentList components, double[] coefficients) : base(width, height, stride, components)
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
			// The array is read in pairs: [0] and [1] go to coefficient00 and coefficient01, [2]
			// and [3] to the 1x pair, and [4] and [5] to the 2x pair. It therefore needs at least
			// six entries, and later changes to the array do not reach these fields.
			this.coefficient00 = coefficients[0];
			this.coefficient01 = coefficients[1];
			this.coefficient10 = coefficients[2];
			this.coefficient11 = coefficients[3];
			this.coefficient20 = coefficients[4];
			this.coefficient21 = coefficients[5];
		}
	}
}
