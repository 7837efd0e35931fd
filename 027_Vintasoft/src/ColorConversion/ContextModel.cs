namespace ColorConversion
{
	/// <summary>
	/// One of the two run interruption contexts (RItype 0 and 1) with its variables A (Parameter), N and Nn, ITU-T T.87, A.7.2.
	/// </summary>
	internal class ContextModel : RiceCoderBase
	{
		private int interruptionType;

		private int sampleCount = 1;

		private int negativeCount;

		private int resetValue;

		internal ContextModel(int range, int interruptionType, int resetValue) : base(range)
		{
			this.interruptionType = interruptionType;
			this.resetValue = resetValue;
		}

		internal override int ComputeK()
		{
			int k = 0;
			int temp = this.Parameter() + (this.sampleCount >> 1) * this.interruptionType;
			while (this.sampleCount << k < temp)
			{
				k++;
			}
			return k;
		}

		/// <summary>
		/// Gives the error value of the mapped error EMErrval coded with parameter k, and updates the context (T.87, A.7.2.2).
		/// </summary>
		internal int DecodeError(int mappedError, int k)
		{
			int sum = mappedError + this.interruptionType;
			int magnitude = (sum + 1) >> 1;
			bool negative = ((sum & 1) != 0) != (k == 0 && 2 * this.negativeCount < this.sampleCount);
			int error = negative ? -magnitude : magnitude;
			if (error < 0)
				this.negativeCount++;
			this.Parameter(this.Parameter() + ((mappedError + 1 - this.interruptionType) >> 1));
			if (this.sampleCount == this.resetValue)
			{
				this.Parameter(this.Parameter() >> 1);
				this.sampleCount >>= 1;
				this.negativeCount >>= 1;
			}
			this.sampleCount++;
			return error;
		}
	}
}
