using System;
using Vintasoft.Twain;
using Vintasoft.Twain.ImageProcessing;

namespace AcquiredImageProcessing {
	// The deskew command: finds the skew angle of the page content and rotates the page back.
	internal partial class BorderColorSettings {
		private bool performClear;

		internal void SetBorderColor(Vintasoft.Twain.BorderColor value) {
			borderColor = value;
		}

		internal void SetHorizontalMargin(int value) {
			horizontalMargin = Math.Max(1, value);
		}

		internal void SetVerticalMargin(int value) {
			verticalMargin = Math.Max(1, value);
		}

		internal void SetPerformClear(bool value) {
			performClear = value;
		}

		internal bool GetHasInvalidRegion() {
			return borderFound;
		}

		internal void SetHasInvalidRegion(bool value) {
			borderFound = value;
		}

		internal ulong GetInvalidRegionStart() {
			return borderPattern;
		}

		internal void SetInvalidRegionStart(ulong value) {
			borderPattern = value;
		}

		internal byte GetInvalidRegionLength() {
			return borderValue;
		}

		internal void SetInvalidRegionLength(byte value) {
			borderValue = value;
		}

		internal override AcquiredImageProcessingAction GetAction() {
			return AcquiredImageProcessingAction.Deskew;
		}

		/// <summary>
		/// Samples the dark pixels every horizontalMargin columns of every verticalMargin rows and
		/// projects them on the rows of each angle from StartAngle to -StartAngle (0.5 degree steps),
		/// in bins as high as the row interval.
		/// The angle whose projection is the most concentrated wins when it beats the unrotated
		/// projection by Threshold; the image is then rotated back by that angle.
		/// </summary>
		internal override bool Process(ImageInfo imageInfo, byte[] currData, ref byte[] newData) {
			int width = imageInfo.Width;
			int height = imageInfo.Height;
			int stride = imageInfo.GetStride();
			System.Collections.Generic.List<int> xs = new System.Collections.Generic.List<int>();
			System.Collections.Generic.List<int> ys = new System.Collections.Generic.List<int>();
			for (int y = 0; y < height; y += verticalMargin) {
				for (int x = 0; x < width; x += horizontalMargin) {
					int level = GetLevel(imageInfo.BitCount, currData, newData, y * stride, x);
					if (level >= 0 && level < 128) {
						xs.Add(x);
						ys.Add(y);
					}
				}
			}
			valueCount = xs.Count;
			if (valueCount == 0)
				return true;

			int steps = (int)(-StartAngle * 2 * 2) + 1;
			firstValues = new double[steps];
			secondValues = new double[steps];
			histograms = new int[steps][];
			int binCount = width + height + 1;
			double bestScore = 0;
			double bestAngle = 0;
			double zeroScore = 0;
			for (int step = 0; step < steps; step++) {
				double angle = StartAngle + step * 0.5;
				double radians = angle * Math.PI / 180.0;
				double sin = Math.Sin(radians);
				double cos = Math.Cos(radians);
				int[] bins = new int[binCount * 2];
				for (int i = 0; i < valueCount; i++) {
					int bin = (int)Math.Round((ys[i] * cos - xs[i] * sin) / verticalMargin) + binCount;
					if (bin >= 0 && bin < bins.Length)
						bins[bin]++;
				}
				double score = 0;
				foreach (int count in bins)
					score += (double)count * count;
				histograms[step] = bins;
				firstValues[step] = angle;
				secondValues[step] = score;
				if (angle == 0)
					zeroScore = score;
				if (score > bestScore) {
					bestScore = score;
					bestAngle = angle;
				}
			}
			patternChecked = true;
			if (bestAngle == 0 || bestScore < zeroScore * (1 + Threshold))
				return true;

			// Content that slopes down by the angle is turned back by rotating the other way.
			ImageRotationAction rotation = new ImageRotationAction((float)-bestAngle, borderColor, performClear, borderFound, borderPattern, borderValue);
			bool result = rotation.Process(imageInfo, currData, ref newData);
			if (!borderFound && rotation.GetBorderFound()) {
				borderFound = true;
				borderPattern = rotation.GetFillPattern();
				borderValue = rotation.GetFillByte();
			}
			return result;
		}

		/// <summary>
		/// Brightness 0..255 of a pixel, or -1 for a bit depth that is not sampled.
		/// </summary>
		private static int GetLevel(int bitCount, byte[] palette, byte[] data, int rowOffset, int x) {
			int index;
			switch (bitCount) {
				case 1:
					index = (data[rowOffset + x / 8] >> (7 - x % 8)) & 1;
					break;
				case 4:
					index = (data[rowOffset + x / 2] >> (x % 2 == 0 ? 4 : 0)) & 15;
					break;
				case 8:
					index = data[rowOffset + x];
					break;
				case 24:
				case 32:
					int offset = rowOffset + x * (bitCount / 8);
					return (data[offset] * 30 + data[offset + 1] * 59 + data[offset + 2] * 11) / 100;
				default:
					return -1;
			}
			if (palette == null || palette.Length < index * 4 + 3)
				return index == 0 ? 0 : 255;
			return (palette[index * 4] * 30 + palette[index * 4 + 1] * 59 + palette[index * 4 + 2] * 11) / 100;
		}
	}
}
