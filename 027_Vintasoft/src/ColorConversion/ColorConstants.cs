namespace ColorConversion
{
	internal static class ColorConstants
	{
		#region Constants

		internal const double D50WhiteX = 0.9642;
		internal const double D50WhiteY = 1.0;
		internal const double D50WhiteZ = 0.8249;

		internal const double D65WhiteX = 0.9505;
		internal const double D65WhiteY = 1.0;
		internal const double D65WhiteZ = 1.0891;

		#endregion


		#region static

		internal static readonly Matrix3x3 RgbToXyzD50Matrix;
		internal static readonly Matrix3x3 RgbToXyzD65Matrix;
		static ColorConstants()
		{
			// Linear RGB to XYZ matrices. The D50 and D65 matrices match the white points above.
			RgbToXyzD50Matrix = new Matrix3x3(0.4360747, 0.3850649, 0.1430804,
				0.2225045, 0.7168786, 0.0606169,
				0.0139322, 0.0971045, 0.7141733);

			RgbToXyzD65Matrix = new Matrix3x3(0.4124564, 0.3575761, 0.1804375,
				0.2126729, 0.7151522, 0.0721750,
				0.0193339, 0.1191920, 0.9503041);
		}

		internal static Vintasoft.Imaging.ImageColors.XyzColor CreateD65WhitePoint()
		{
			return new Vintasoft.Imaging.ImageColors.XyzColor(
				D65WhiteX,
				D65WhiteY,
				D65WhiteZ);
		}

		internal static double ToPercent(double a)
		{
			return a * 100.0;
		}

		internal static double EncodeLabChannel(double a)
		{
			// Maps a Lab channel value offset by 128 into the unit range. For example, a value of
			// 0 gives 128 / 255.99609375, about 0.5.
			return (a + 128.0) / 255.99609375;
		}

		internal static double DecodeLabChannel(double a)
		{
			// This is the inverse of EncodeLabChannel, so decoding an encoded value returns the
			// original.
			return a * 255.99609375 - 128.0;
		}

		#endregion
	}
}
