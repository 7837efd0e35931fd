/*
 * Adaptive context whose Golomb parameter k is the smallest shift that brings sampleCount up to
 * the base parameter.
 */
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
			int k = 0;
			int limit = this.Parameter();
			// The long cast prevents overflow when shifting; with sampleCount 1 and parameter 4, k
			// is 2.
			while ((long)this.sampleCount << k < limit)
			{
				k++;
			}
			return k;
		}

		internal RiceCoder(int range) : base(range)
		{
		}
	}
}
