namespace ColorConversion
{
	/// <summary>
	/// The context variables A (Parameter), B, C and N of a regular-mode context, ITU-T T.87, A.2.1, A.6.
	/// </summary>
	internal partial class RiceCoder
	{
		private const int MinimumCorrection = -128;

		private const int MaximumCorrection = 127;

		/// <summary>
		/// Gives C, the prediction correction of the context.
		/// </summary>
		internal int Bias()
		{
			return this.correction;
		}

		/// <summary>
		/// Gives -1 when the context maps errors the other way round (NEAR = 0, k = 0, 2B &lt;= -N; T.87, A.5.2), else 0.
		/// </summary>
		internal int ErrorCorrection(int k)
		{
			return (k == 0 && 2 * this.accumulatedBias <= -this.sampleCount) ? -1 : 0;
		}

		/// <summary>
		/// Updates the context with the error value (T.87, A.6.1 and A.6.2).
		/// </summary>
		internal void Update(int error, int near, int resetValue)
		{
			this.accumulatedBias += error * (2 * near + 1);
			this.Parameter(this.Parameter() + System.Math.Abs(error));
			if (this.sampleCount == resetValue)
			{
				this.Parameter(this.Parameter() >> 1);
				this.accumulatedBias = this.accumulatedBias >= 0 ? this.accumulatedBias >> 1 : -((1 - this.accumulatedBias) >> 1);
				this.sampleCount >>= 1;
			}
			this.sampleCount++;
			if (this.accumulatedBias <= -this.sampleCount)
			{
				this.accumulatedBias += this.sampleCount;
				if (this.correction > MinimumCorrection)
					this.correction--;
				if (this.accumulatedBias <= -this.sampleCount)
					this.accumulatedBias = -this.sampleCount + 1;
			}
			else if (this.accumulatedBias > 0)
			{
				this.accumulatedBias -= this.sampleCount;
				if (this.correction < MaximumCorrection)
					this.correction++;
				if (this.accumulatedBias > 0)
					this.accumulatedBias = 0;
			}
		}
	}
}
