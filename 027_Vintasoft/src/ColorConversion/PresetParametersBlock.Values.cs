namespace ColorConversion
{
	internal partial class PresetParametersBlock
	{
		internal ushort MaximumValue()
		{
			return this.maximumValue;
		}

		/// <summary>
		/// Quantizes a local gradient to one of the regions -4..4 with the thresholds T1, T2, T3 (ITU-T T.87, A.3.3).
		/// </summary>
		internal sbyte QuantizeGradient(int gradient, int near)
		{
			if (gradient <= -this.threshold3) return -4;
			if (gradient <= -this.threshold2) return -3;
			if (gradient <= -this.threshold1) return -2;
			if (gradient < -near) return -1;
			if (gradient <= near) return 0;
			if (gradient < this.threshold1) return 1;
			if (gradient < this.threshold2) return 2;
			if (gradient < this.threshold3) return 3;
			return 4;
		}

		/// <summary>
		/// The CLAMP function of the default thresholds (T.87, C.2.4.1.1): a value above the maximum or below the minimum gives the minimum.
		/// </summary>
		private static ushort ClampThreshold(int value, int minimum, int maximum)
		{
			if (value > maximum || value < minimum)
				return (ushort)minimum;
			return (ushort)value;
		}
	}
}
