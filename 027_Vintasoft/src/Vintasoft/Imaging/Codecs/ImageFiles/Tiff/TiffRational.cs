using System;

namespace Vintasoft.Imaging.Codecs.ImageFiles.Tiff
{
	/// <summary>
	/// An unsigned rational number of TIFF (a 32-bit numerator over a 32-bit denominator).
	/// </summary>
	public sealed class TiffRational
	{
		uint numerator;

		uint denominator;

		[CLSCompliant(false)]
		public TiffRational(uint numerator, uint denominator)
		{
			this.numerator = numerator;
			this.denominator = denominator;
		}

		[CLSCompliant(false)]
		public uint Numerator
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

		/// <summary>
		/// Converts a resolution (pixels per inch) into the XResolution and YResolution values;
		/// the resolution is kept to two decimals (denominator 100).
		/// </summary>
		internal static void ConvertResolutionToTiffRationals(Resolution resolution, out TiffRational x, out TiffRational y)
		{
			x = new TiffRational((uint)Math.Round(resolution.Horizontal * 100), 100);
			y = new TiffRational((uint)Math.Round(resolution.Vertical * 100), 100);
		}

		public override string ToString()
		{
			return this.numerator + "/" + this.denominator;
		}
	}
}
