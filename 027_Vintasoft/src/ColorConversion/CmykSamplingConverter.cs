using Vintasoft.Imaging.ColorManagement;

namespace ColorConversion
{
	/// <summary>
	/// Needs four components in ccb. Caches each one's shifts. Only the constructor is present in
	/// this class.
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
			this.xShift0 = this.ccb[0].btv();
			this.yShift0 = this.ccb[0].btw();
			this.rowShift0 = this.ccb[0].btp();
			this.xShift1 = this.ccb[1].btv();
			this.yShift1 = this.ccb[1].btw();
			this.rowShift1 = this.ccb[1].btp();
			this.xShift2 = this.ccb[2].btv();
			this.yShift2 = this.ccb[2].btw();
			this.rowShift2 = this.ccb[2].btp();
			this.xShift3 = this.ccb[3].btv();
			this.yShift3 = this.ccb[3].btw();
			this.rowShift3 = this.ccb[3].btp();
		}
	}
}
