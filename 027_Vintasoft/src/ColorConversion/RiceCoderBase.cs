/*
 * Keeps the threshold that ComputeK compares against. It starts at max(2, (range+32)/64), which is
 * 4 for range 256.
 */
using System;

namespace ColorConversion
{
	internal abstract partial class RiceCoderBase
	{
		private int parameter;

		internal RiceCoderBase(int range)
		{
			this.parameter = Math.Max(2, (int)((range + 32.0) / 64.0));
		}

		internal abstract int ComputeK();

		internal int Parameter()
		{
			return this.parameter;
		}

		internal void Parameter(int value)
		{
			this.parameter = value;
		}
	}
}
