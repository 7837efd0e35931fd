/*
 * Finds an acquired image's border color by sorting sampled pixels into at most 50 color buckets.
 * TryDetectBorderColor stores the image size, stride and bytes per pixel in fields and then calls
 * the subclass's ScanLines. ScanLines passes samples to one of the Add methods, and each keeps,
 * per bucket key, averaged components, a byte value and a count. The counts are then tested
 * against the border length in turn: the default color, then any color covering half the border,
 * then the most frequent color if its stored components all have 255 in their low byte. A second
 * scan with offset 5 can follow.
 */
using System.Collections.Generic;

namespace AcquiredImageProcessing {
	internal abstract class BorderColorDetector {
		internal abstract bool ScanLines(Vintasoft.Twain.ImageInfo imageInfo, byte[] palette, byte[] imageData, int offset);

		private const int MaxColorCount = 50;

		/// <summary>
		/// Key of the preferred border color; here it is the key of 255,255,255, which is 0 because
		/// QuantizeComponent(255) = 7 - 255 / 32 = 0.
		/// </summary>
		internal int defaultColor;

		/// <summary>
		/// width, height, stride and bytesPerPixel are set by TryDetectBorderColor just before each
		/// ScanLines call, which reads them.
		/// </summary>
		internal int width;

		internal int height;

		internal int stride;

		internal int bytesPerPixel;

		/// <summary>
		/// The five dictionaries share the same keys: per color bucket they hold the averaged
		/// components, the sample's byte value and the sample count.
		/// </summary>
		private Dictionary<int, int> reds;

		private Dictionary<int, int> greens;

		private Dictionary<int, int> blues;

		private Dictionary<int, byte> values;

		private Dictionary<int, int> counts;

		internal virtual int GetDefaultColor() {
			return defaultColor;
		}

		internal virtual bool RequiresSecondPass() {
			return true;
		}

		internal BorderColorDetector() {
			defaultColor = ColorHelper.QuantizeComponent(255) << 16 | ColorHelper.QuantizeComponent(255) << 8 | ColorHelper.QuantizeComponent(255);
			reds = new Dictionary<int, int>(50);
			greens = new Dictionary<int, int>(50);
			blues = new Dictionary<int, int>(50);
			values = new Dictionary<int, byte>(50);
			counts = new Dictionary<int, int>(50);
		}

		internal bool TryDetectBorderColor(Vintasoft.Twain.ImageInfo imageInfo, byte[] palette, byte[] imageData, out ulong borderPattern, out byte borderValue) {
			borderPattern = 0uL;
			borderValue = 0;
			width = imageInfo.Width;
			height = imageInfo.Height;
			stride = imageInfo.GetStride();
			bytesPerPixel = imageInfo.BitCount >> 3;
			if (!ScanLines(imageInfo, palette, imageData, 0)) {
				return false;
			}
			// Counts each border pixel once, corners included: a 100 x 50 image gives (100 + 50 -
			// 2) * 2 = 296, so the default color needs 74 samples and any other color 148.
			int borderPixelCount = (width + height - 2) * 2;
			if (TryGetDefaultColorPattern(borderPixelCount, ref borderPattern, ref borderValue)) {
				return true;
			}
			if (TryGetDominantColorPattern(borderPixelCount, ref borderPattern, ref borderValue)) {
				return true;
			}
			// Fallback: the most frequent bucket wins only if its stored red, green and blue all
			// have 255 in their low byte.
			ulong pattern = GetMostFrequentColorPattern(ref borderValue, out int colorKey);
			if ((reds[colorKey] & 255) == 255 && (greens[colorKey] & 255) == 255 && (blues[colorKey] & 255) == 255) {
				borderPattern = pattern;
				return true;
			}
			// The dictionaries are not cleared, so the second ScanLines, given offset 5, adds to
			// the counts from the first.
			if (RequiresSecondPass()) {
				if (!ScanLines(imageInfo, palette, imageData, 5)) {
					return false;
				}
				if (TryGetDominantColorPattern(borderPixelCount, ref borderPattern, ref borderValue)) {
					return true;
				}
				pattern = GetMostFrequentColorPattern(ref borderValue, out colorKey);
				if ((reds[colorKey] & 255) == 255 && (greens[colorKey] & 255) == 255 && (blues[colorKey] & 255) == 255) {
					borderPattern = pattern;
					return true;
				}
				return false;
			}
			return false;
		}

		internal bool AddSampleColor(int red, int green, int blue, int value) {
			// Colors share a bucket when each component falls in the same 32-wide band: 200 and
			// 210 both give 7 - 6 = 1.
			int key = ColorHelper.QuantizeComponent(red) << 16 | ColorHelper.QuantizeComponent(green) << 8 | ColorHelper.QuantizeComponent(blue);
			if (reds.TryGetValue(key, out int storedRed)) {
				if (storedRed != red) {
					// Each match moves the stored component halfway toward the new sample, so 200
					// followed by 210 stores 205.
					reds[key] = (storedRed + red) / 2;
				}
				int storedGreen = greens[key];
				if (storedGreen != green) {
					greens[key] = (storedGreen + green) / 2;
				}
				int storedBlue = blues[key];
				if (storedBlue != blue) {
					blues[key] = (storedBlue + blue) / 2;
				}
				counts[key]++;
				return true;
			}
			// A 51st distinct bucket is refused, which makes PaletteBorderDetector's scan return
			// false and the detection fail.
			if (counts.Count == 50) {
				return false;
			}
			reds.Add(key, red);
			greens.Add(key, green);
			blues.Add(key, blue);
			values.Add(key, (byte)value);
			counts.Add(key, 1);
			return true;
		}

		internal bool AddSampleColorAlt(int red, int green, int blue, int value) {
			// Same as AddSampleColor, but with 36-wide bands.
			int key = ColorHelper.QuantizeComponentAlt(red) << 16 | ColorHelper.QuantizeComponentAlt(green) << 8 | ColorHelper.QuantizeComponentAlt(blue);
			if (reds.TryGetValue(key, out int storedRed)) {
				if (storedRed != red) {
					reds[key] = (storedRed + red) / 2;
				}
				int storedGreen = greens[key];
				if (storedGreen != green) {
					greens[key] = (storedGreen + green) / 2;
				}
				int storedBlue = blues[key];
				if (storedBlue != blue) {
					blues[key] = (storedBlue + blue) / 2;
				}
				counts[key]++;
				return true;
			}
			if (counts.Count == 50) {
				return false;
			}
			reds.Add(key, red);
			greens.Add(key, green);
			blues.Add(key, blue);
			values.Add(key, (byte)value);
			counts.Add(key, 1);
			return true;
		}

		internal bool AddSampleRgb16(int red, int green, int blue) {
			float redLevel = 255f * red / 65535f;
			float greenLevel = 255f * green / 65535f;
			float blueLevel = 255f * blue / 65535f;
			// 16-bit components are scaled to 0–255 and cut to 32 levels without inversion: 65535
			// gives 255 >> 3 = 31. The raw 16-bit values are what get stored and averaged.
			int key = ((int)redLevel >> 3 << 16) | ((int)greenLevel >> 3 << 8) | ((int)blueLevel >> 3);
			if (reds.TryGetValue(key, out int storedRed)) {
				if (storedRed != red) {
					reds[key] = (storedRed + red) / 2;
				}
				int storedGreen = greens[key];
				if (storedGreen != green) {
					greens[key] = (storedGreen + green) / 2;
				}
				int storedBlue = blues[key];
				if (storedBlue != blue) {
					blues[key] = (storedBlue + blue) / 2;
				}
				counts[key]++;
				return true;
			}
			if (counts.Count == 50) {
				return false;
			}
			reds.Add(key, red);
			greens.Add(key, green);
			blues.Add(key, blue);
			values.Add(key, 0);
			counts.Add(key, 1);
			return true;
		}

		internal bool AddSampleGray(int gray) {
			float level = 255f * gray / 65535f;
			int key = (int)level >> 3;
			// A gray sample in a known level only raises the count; the first gray seen in that
			// level stays stored in all three components.
			if (reds.ContainsKey(key)) {
				counts[key]++;
				return true;
			}
			if (counts.Count == 50) {
				return false;
			}
			reds.Add(key, gray);
			greens.Add(key, gray);
			blues.Add(key, gray);
			values.Add(key, 0);
			counts.Add(key, 1);
			return true;
		}

		private bool TryGetDefaultColorPattern(int borderPixelCount, ref ulong pattern, ref byte value) {
			if (counts.TryGetValue(GetDefaultColor(), out int count) && borderPixelCount * 0.25f <= count) {
				// Red, green and blue go into consecutive 16-bit fields at bits 32, 16 and 0, ORed
				// onto a fixed high constant; the scanners read them back from those fields.
				pattern = 18446462598732840960uL;
				pattern |= (ulong)reds[GetDefaultColor()] << 32;
				pattern |= (ulong)greens[GetDefaultColor()] << 16;
				pattern |= (uint)blues[GetDefaultColor()];
				value = values[GetDefaultColor()];
				return true;
			}
			return false;
		}

		private bool TryGetDominantColorPattern(int borderPixelCount, ref ulong pattern, ref byte value) {
			// Returns the first bucket, in dictionary order, that holds at least half the border
			// count.
			foreach (int key in counts.Keys) {
				if (borderPixelCount * 0.5f <= counts[key]) {
					pattern = 18446462598732840960uL;
					pattern |= (ulong)reds[key] << 32;
					pattern |= (ulong)greens[key] << 16;
					pattern |= (uint)blues[key];
					value = values[key];
					return true;
				}
			}
			return false;
		}

		private ulong GetMostFrequentColorPattern(ref byte value, out int colorKey) {
			if (counts.Count == 0) {
				colorKey = 0;
				return 0uL;
			}
			int bestKey = 0;
			int maxCount = 0;
			foreach (int key in counts.Keys) {
				// The strict comparison keeps the first bucket reached when counts tie.
				if (maxCount < counts[key]) {
					bestKey = key;
					maxCount = counts[key];
				}
			}
			value = values[bestKey];
			colorKey = bestKey;
			ulong pattern = 18446462598732840960uL;
			pattern |= (ulong)reds[bestKey] << 32;
			pattern |= (ulong)greens[bestKey] << 16;
			return pattern | (uint)blues[bestKey];
		}
	}
}
