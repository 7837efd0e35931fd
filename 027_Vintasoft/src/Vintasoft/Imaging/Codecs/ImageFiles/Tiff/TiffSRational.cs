/*
 * Represents a TIFF signed rational as an int numerator over a uint denominator. It is built
 * directly from the two parts or from a float scaled by powers of ten. ToFloat, Equals and
 * GetHashCode all work through the float quotient, so 1/2 and 2/4 are equal and hash alike.
 */
using System;
using System.Globalization;

namespace Vintasoft.Imaging.Codecs.ImageFiles.Tiff
{
	public sealed class TiffSRational
	{
		[CLSCompliant(false)]
		public TiffSRational(int numerator, uint denominator)
		{
			this.numerator = numerator;
			this.denominator = denominator;
		}

		public TiffSRational(float value)
		{
			this.denominator = 1U;
			// Floats at or beyond the int range clamp to int.MaxValue/1 or int.MinValue/1.
			if (value >= 2.1474836E+09f)
			{
				this.numerator = int.MaxValue;
				return;
			}
			if (value <= -2.1474836E+09f)
			{
				this.numerator = int.MinValue;
				return;
			}
			int decimalDigits = 0;
			float scaledValue = value;
			// Scales by ten until the value is whole, e.g. 1.25 becomes 125/100; float rounding
			// can make this take many steps, so it stops before the numerator or denominator overflows.
			while (decimalDigits < 9 && Math.Abs(scaledValue) < 1E+08f && Math.Truncate((double)scaledValue) != scaledValue)
			{
				decimalDigits++;
				scaledValue *= 10f;
			}
			// A value needing no scaling keeps denominator 1.
			if (decimalDigits == 0)
			{
				this.numerator = Convert.ToInt32(value);
				return;
			}
			this.numerator = Convert.ToInt32(scaledValue);
			// The denominator is 10 raised to the steps taken: 0.5 takes one step, giving 5/10,
			// and 1.25 gives 125/100.
			this.denominator = (uint)Math.Pow(10.0, decimalDigits);
		}

		public int Numerator
		{
			get
			{
				return this.numerator;
			}
		}

		[CLSCompliant(false)]
		public uint Denominator
		{
			get
			{
				return this.denominator;
			}
		}

		public override string ToString()
		{
			// The separator comes from StringTable, and both numbers use invariant-culture digits.
			return this.numerator.ToString(CultureInfo.InvariantCulture) + ColorConversion.StringTable.GetRationalSeparator() + this.denominator.ToString(CultureInfo.InvariantCulture);
		}

		public float ToFloat()
		{
			// A zero denominator gives 0 rather than infinity or NaN, so such values all compare
			// equal to 0/1.
			if (this.denominator == 0U)
			{
				return 0f;
			}
			return numerator / (float)this.denominator;
		}

		public override bool Equals(object obj)
		{
			TiffSRational tiffSRational = obj as TiffSRational;
			return tiffSRational != null && this.ToFloat() == tiffSRational.ToFloat();
		}

		public override int GetHashCode()
		{
			return this.ToFloat().GetHashCode();
		}

		private int numerator;

		private uint denominator;
	}
}
