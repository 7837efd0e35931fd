/*
 * Stores a component code with its horizontal and vertical sampling factors and checks all three
 * on construction. The byte overload unpacks a packed factor byte, with the high four bits
 * horizontal and the low four bits vertical. So 0x21 gives 2 and 1, while any nibble above 3, as
 * in 0x41, throws.
 */
using System;

namespace ColorConversion
{
	internal class ScanComponentSelector
	{
		internal ScanComponentSelector(byte code, byte samplingFactors) : this(code, samplingFactors >> 4, samplingFactors & 15)
		{
		}

		internal ScanComponentSelector(int code, int horizontalFactor, int verticalFactor)
		{
			if (code < 0 || code > 255)
			{
				throw new ArgumentOutOfRangeException(StringTable.lxl());
			}
			if (horizontalFactor < 0 || horizontalFactor > 3)
			{
				throw new ArgumentOutOfRangeException(StringTable.lxm());
			}
			if (verticalFactor < 0 || verticalFactor > 3)
			{
				throw new ArgumentOutOfRangeException(StringTable.lxn());
			}
			this.code = (byte)code;
			this.horizontalFactor = (byte)horizontalFactor;
			this.verticalFactor = (byte)verticalFactor;
		}

		internal byte GetCode()
		{
			return this.code;
		}

		internal byte GetHorizontalFactor()
		{
			return this.horizontalFactor;
		}

		/// <summary>
		/// Stores the value as given; the 0..3 range is checked only by the constructor.
		/// </summary>
		internal void SetHorizontalFactor(byte value)
		{
			this.horizontalFactor = value;
		}

		internal byte GetVerticalFactor()
		{
			return this.verticalFactor;
		}

		internal void SetVerticalFactor(byte value)
		{
			this.verticalFactor = value;
		}

		private byte code;

		private byte horizontalFactor;

		private byte verticalFactor;
	}
}
