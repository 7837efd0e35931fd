namespace ColorConversion
{
	internal partial class RiceCoder : RiceCoderBase
	{
		private int accumulatedBias;

		private int correction;

		private int sampleCount = 1;

		internal int SampleCount()
		{
			return this.sampleCount;
		}

		internal override int ComputeK()
		{
			int num = 0;
			int num2 = this.Parameter();
			while ((long)this.sampleCount << num < num2)
			{
				num++;
			}
			return num;
		}

		internal RiceCoder(int range) : base(range)
		{
		}
	}
}
