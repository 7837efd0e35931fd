using System;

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

		internal static Vintasoft.Imaging.ImageColors.XyzColor D50WhitePoint
		{
			get { return CreateD50WhitePoint(); }
		}

		internal static Vintasoft.Imaging.ImageColors.XyzColor CreateD50WhitePoint()
		{
			return new Vintasoft.Imaging.ImageColors.XyzColor(
				D50WhiteX,
				D50WhiteY,
				D50WhiteZ);
		}

		/// <summary>
		/// Clamps a channel value to 0..1.
		/// </summary>
		internal static double Clamp(double a)
		{
			return a < 0.0 ? 0.0 : (a > 1.0 ? 1.0 : a);
		}

		/// <summary>
		/// Rounds a 0..255 value to a byte, clamping it to the byte range.
		/// </summary>
		internal static byte RoundToByte(double a)
		{
			if (a <= 0.0)
				return 0;
			if (a >= 255.0)
				return 255;
			return (byte)(a + 0.5);
		}

		internal static byte ClampToByte(double a)
		{
			return RoundToByte(a);
		}

		internal static byte ToByte(double a)
		{
			return RoundToByte(a);
		}

		/// <summary>
		/// Reads a 16-bit channel (low byte first) as a 0..1 value.
		/// </summary>
		internal static double ReadUInt16(byte low, byte high)
		{
			return (low | (high << 8)) / 65535.0;
		}

		/// <summary>
		/// Writes a 0..1 value as a 16-bit channel (low byte first).
		/// </summary>
		internal static void ValueToUInt16Bytes(double a, out byte low, out byte high)
		{
			int value = (int)(Clamp(a) * 65535.0 + 0.5);
			low = (byte)value;
			high = (byte)(value >> 8);
		}

		/// <summary>
		/// Evaluates a tone curve (equally spaced samples over 0..1) at a 0..1 value.
		/// </summary>
		internal static double EvaluateCurve(double a, double[] curve)
		{
			if (curve.Length == 1)
				return curve[0];
			double x = Clamp(a) * (curve.Length - 1);
			int index = (int)x;
			if (index >= curve.Length - 1)
				return curve[curve.Length - 1];
			double fraction = x - index;
			return curve[index] + (curve[index + 1] - curve[index]) * fraction;
		}

		internal static byte EvaluateCurveTo8Bit(double a, double[] curve)
		{
			return RoundToByte(EvaluateCurve(a, curve) * 255.0);
		}

		/// <summary>
		/// Determines whether the curve maps every sample to itself.
		/// </summary>
		internal static bool IsIdentityCurve(double[] curve)
		{
			if (curve.Length < 2)
				return false;
			for (int i = 0; i < curve.Length; i++)
				if (Math.Abs(curve[i] - (double)i / (curve.Length - 1)) > 1e-4)
					return false;
			return true;
		}

		/// <summary>
		/// Determines whether applying the first curve and then the second gives back the input.
		/// </summary>
		internal static bool AreInverseCurves(double[] first, double[] second)
		{
			for (int i = 0; i <= 32; i++)
			{
				double a = i / 32.0;
				if (Math.Abs(EvaluateCurve(EvaluateCurve(a, first), second) - a) > 1e-3)
					return false;
			}
			return true;
		}

		/// <summary>
		/// Stretches the domain of a curve by the factor, in place: the new curve at x is the
		/// old curve at x / factor.
		/// </summary>
		internal static void StretchCurve(double[] curve, double factor)
		{
			double[] source = (double[])curve.Clone();
			for (int i = 0; i < curve.Length; i++)
				curve[i] = EvaluateCurve(i / (double)(curve.Length - 1) / factor, source);
		}

		#endregion
	}
}
