using System;

namespace App.Text
{
	/// <summary>
	/// Angle unit conversions (the part the calculator functions call).
	/// </summary>
	internal static partial class AngleConverter
	{
		internal static double ToRadians(double degrees)
		{
			return degrees * Math.PI / 180.0;
		}

		internal static double ToDegrees(double radians)
		{
			return radians * 180.0 / Math.PI;
		}
	}
}
