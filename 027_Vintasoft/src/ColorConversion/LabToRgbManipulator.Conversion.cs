using System;

namespace ColorConversion
{
	internal partial class LabToRgbManipulator
	{
		/// <summary>
		/// CIE L*a*b* (L as 0..255 for 0..100, a and b as -128..127) to CIE XYZ (0..100) relative
		/// to the source white point.
		/// </summary>
		private static void LabToXyz(uint luminosity, int a, int b, out double x, out double y, out double z)
		{
			double fy = (luminosity * 100.0 / 255.0 + 16.0) / 116.0;
			double fx = fy + a / 500.0;
			double fz = fy - b / 200.0;
			x = SourceWhiteX * InverseLabFunction(fx);
			y = SourceWhiteY * InverseLabFunction(fy);
			z = SourceWhiteZ * InverseLabFunction(fz);
		}

		private static double InverseLabFunction(double t)
		{
			const double delta = 6.0 / 29.0;
			if (t > delta)
				return t * t * t;
			return 3.0 * delta * delta * (t - 4.0 / 29.0);
		}

		/// <summary>
		/// CIE XYZ (0..100, D50) to RGB (0..255): the linear sRGB values (Bradford-adapted D50
		/// matrix) go through the gamma tables.
		/// </summary>
		private void XyzToRgb(double x, double y, double z, out uint red, out uint green, out uint blue)
		{
			x /= XyzScaleX;
			y /= XyzScaleY;
			z /= XyzScaleZ;
			double r = 3.1338561 * x - 1.6168667 * y - 0.4906146 * z;
			double g = -0.9787684 * x + 1.9161415 * y + 0.0334540 * z;
			double b = 0.0719453 * x - 0.2289914 * y + 1.4052427 * z;
			red = Math.Min(MaxRed, (uint)Math.Round(redGammaTable[GetTableIndex(r / RedRange)]));
			green = Math.Min(MaxGreen, (uint)Math.Round(greenGammaTable[GetTableIndex(g / GreenRange)]));
			blue = Math.Min(MaxBlue, (uint)Math.Round(blueGammaTable[GetTableIndex(b / BlueRange)]));
		}

		private static int GetTableIndex(double value)
		{
			if (value <= 0)
				return 0;
			if (value >= 1)
				return TableSteps;
			return (int)(value * TableSteps + 0.5);
		}
	}
}
