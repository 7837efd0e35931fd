/*
 * Holds border color settings for acquired-image processing: the border color, and horizontal and
 * vertical margins that start at 5 from their initializers before the constructor passes its
 * values to the Set methods. It also has fields for a border pattern, a value, checked and found
 * flags, and value arrays and histograms.
 */
using Vintasoft.Twain;
using Vintasoft.Twain.ImageProcessing;

namespace AcquiredImageProcessing {
	internal partial class BorderColorSettings : AcquiredImageProcessorBase {
		internal const int DefaultWidth = 450;

		private const double StartAngle = -45;

		private const double Threshold = 0.20000000298023224;

		private Vintasoft.Twain.BorderColor borderColor;

		private int horizontalMargin = 5;

		private int verticalMargin = 5;

		private bool patternChecked;

		private bool borderFound;

		private ulong borderPattern;

		private byte borderValue;

		private double[] firstValues;

		private double[] secondValues;

		private int[][] histograms;

		private int valueCount;

		internal BorderColorSettings(Vintasoft.Twain.BorderColor borderColor, int horizontalMargin, int verticalMargin) : base() {
			SetBorderColor(borderColor);
			SetHorizontalMargin(horizontalMargin);
			SetVerticalMargin(verticalMargin);
		}
	}
}
