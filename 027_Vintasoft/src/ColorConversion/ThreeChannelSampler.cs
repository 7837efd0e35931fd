using Vintasoft.Imaging.ColorManagement;

namespace ColorConversion
{
	internal class ThreeChannelSampler : BlockColorConverterBase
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
		/// Caches the per-component shift values for three components. Only the constructor is
		/// present in this class.
		/// </summary>
		internal ThreeChannelSampler(int width, int height, int stride, ComponentList components) : base(width, height, stride, components)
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
	}
}
