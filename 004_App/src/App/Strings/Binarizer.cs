namespace App.Strings
{
	using System;
	using System.Drawing;
	using System.Drawing.Imaging;

	/// <summary>
	/// Binarizing of the barcode source image.
	/// </summary>
	internal class Binarizer : IDisposable
	{
		/// <summary>
		/// Horizontal resolution of the source image.
		/// </summary>
		private double horizontalResolution;
		/// <summary>
		/// Vertical resolution of the source image.
		/// </summary>
		private double verticalResolution;
		/// <summary>
		/// Local thresholds.
		/// </summary>
		private ThresholdTable thresholds;
		/// <summary>
		/// If it is <b>true</b>, the source image is binarized with doubled width and height.
		/// </summary>
		private bool doubled;
		private bool flipped;
		private int workWidth;
		private int workHeight;
		/// <summary>
		/// Thresholding of the barcode source image.
		/// </summary>
		private bool[] pixels;
		/// <summary>
		/// Histogram of the gray scale values of the barcode source image, or null.
		/// </summary>
		private int[] histogram;


		/// <summary>
		/// Binarizes the pixels of the source image.
		/// </summary>
		/// <param name="source">Image source provided to function.</param>
		/// <param name="threshold">The global threshold; it is recomputed if <paramref name="autoThreshold"/> is true.</param>
		/// <param name="invert">Invert image colors if true.</param>
		/// <param name="fillIsolatedPixels">Fill single light pixels surrounded by dark pixels.</param>
		/// <param name="reserved">Not used.</param>
		/// <param name="smooth">Compare averages of neighbouring pixels instead of single pixels.</param>
		/// <param name="useLocalThresholds">Use block-wise local thresholds.</param>
		/// <param name="thresholdTable">Local thresholds computed before, or null.</param>
		/// <param name="grayValues">Gray scale values of the pixels.</param>
		/// <param name="mode">Mode of use of the cached gray scale values.</param>
		/// <param name="autoThreshold">Compute the global threshold from the histogram.</param>
		/// <param name="doubled">Binarize with doubled width and height.</param>
        internal Binarizer(ImageSource source, ref int threshold, bool invert, bool fillIsolatedPixels, bool reserved,
			bool smooth, bool useLocalThresholds, ThresholdTable thresholdTable, ref short[] grayValues, Mode mode,
			bool autoThreshold, bool doubled)
		{
			this.doubled = doubled;
			this.thresholds = thresholdTable;
			workWidth = source.Bounds.Width;
			workHeight = source.Bounds.Height;
			this.horizontalResolution = source.HorizontalResolution;
			this.verticalResolution = source.VerticalResolution;
			// The pixel count is taken before any doubling, so it counts the pixels of the
			// undoubled image.
			int pixelCount = workWidth * workHeight;
			flipped = false;

			// Packed bits are turned into gray values only when the size is doubled; otherwise
			// black-white images are expanded bit by bit without a threshold pass.
			if (!source.IsBlackWhite || doubled)
			{
				int[] counts = null;
				int modeLevel = -1;
				// In Read mode the gray values passed by the caller are used as they are, and no
				// histogram is built from the source.
				if (mode != Mode.Read)
				{
					int width;
					int height;
					int stride;
					if (!source.IsBlackWhite)
					{
						if (doubled)
						{
							// The gray values are read for the undoubled bounds and then doubled; the
							// histogram is built later from the doubled values.
							source.GetPixels(ref grayValues, out width, out height, out stride,
								false, out counts, out modeLevel);
							grayValues = UpscaleGray(grayValues, stride, width, height);
							counts = null;
						}
						else
						{
							source.GetPixels(ref grayValues, out width, out height, out stride,
								autoThreshold, out counts, out modeLevel);
						}
					}
					else if (doubled)
					{
						byte[] barcodeBits = null;
						source.GetPixels(ref barcodeBits, out width, out height, out stride);
						grayValues = UpscaleBits(barcodeBits, stride, width, height);
					}
				}

				// The work size is doubled only after the pixel arrays are read, because the reads
				// use the undoubled size.
				if (doubled)
				{
					workWidth *= 2;
					workHeight *= 2;
				}

				pixels = new bool[workHeight * workWidth];

				switch (mode)
				{
					case Mode.None:
					case Mode.Save:
						if (autoThreshold)
						{
							if (counts == null)
							{
								GeometryHelper.BuildHistogramMode(grayValues, workWidth * workHeight, out modeLevel, out counts);
							}
							histogram = counts;

							// Histogram levels that occur too rarely are ignored. The cutoff is
							// the mode count divided by a quarter of width plus height, at most
							// 50. For example, a mode count of 4000 in a 400×400 image gives 4000
							// / 200 = 20.
							int minCount = Math.Min(50, counts[modeLevel] / Math.Max(1, (workHeight + workWidth) / 4));
							int level = GeometryHelper.FindFirstOrLastAbove(counts, minCount, modeLevel < 64);

							// The threshold is moved a third of the way from the mode toward that
							// level, and is moved at least one level. The result is scaled by 3,
							// so a level covers a range of 0 to 765. For example, mode 200 and
							// level 80 give delta 40 and threshold 480.
							int delta = (modeLevel - level) / 3;
							if (delta == 0)
							{
								delta = -1;
							}

							threshold = (modeLevel - delta) * 3;
							// A threshold of 765 would make even the brightest pixel not exceed
							// it, so the threshold is capped at 764.
							if (threshold == 765)
							{
								threshold--;
							}
						}
						break;
				}

				if (useLocalThresholds)
				{
					if (thresholds == null)
					{
						thresholds = new ThresholdTable(grayValues, workWidth, workHeight);
					}
					if (smooth)
					{
						BinarizeLocalAveraged(workWidth, workHeight, grayValues, thresholds, pixels, threshold);
					}
					else
					{
						BinarizeLocal(workWidth, workHeight, grayValues, thresholds, pixels, threshold);
					}
				}
				else if (smooth)
				{
					BinarizeAveraged(workWidth, workHeight, grayValues, pixels, threshold);
				}
				else
				{
					GeometryHelper.ThresholdArray(grayValues, pixels, threshold);
				}
			}
			else
			{
				if (autoThreshold)
				{
					// For black-white sources, 510 is two thirds of the 0 to 765 range.
					threshold = 510;
				}
				pixels = ExpandBits(source);
				if (smooth)
				{
					pixels = ApplyMajorityFilter(pixels, workWidth, workHeight, threshold);
				}
			}

			if (invert)
			{
				Invert(pixels);
			}
			// When the size is doubled, the gray values were built from the raw bits, so the
			// source inversion is applied only on the undoubled path.
			if (!doubled && source.IsInverted)
			{
				Invert(pixels);
			}

			if (fillIsolatedPixels)
			{
				FillIsolatedPixels();
			}
		}


		/// <summary>
		/// Gets the horizontal resolution of the barcode source image.
		/// </summary>
		internal double HorizontalResolution
		{
			get
			{
				return horizontalResolution;
			}
		}

		/// <summary>
		/// Gets the vertical resolution of the barcode source image.
		/// </summary>
		internal double VerticalResolutionValue
		{
			get
			{
				return verticalResolution;
			}
		}

		/// <summary>
		/// Gets the local thresholds.
		/// </summary>
		internal ThresholdTable Thresholds
		{
			get
			{
				return thresholds;
			}
		}

		/// <summary>
		/// Sets the local thresholds.
		/// </summary>
		internal void SetThresholds(ThresholdTable value)
		{
			thresholds = value;
		}

		/// <summary>
		/// Gets a value indicating whether the image was binarized with doubled size.
		/// </summary>
		internal bool Doubled
		{
			get
			{
				return doubled;
			}
		}

		internal bool Flipped
		{
			get
			{
				return flipped;
			}
		}

		/// <summary>
		/// Gets the width of the binarized image.
		/// </summary>
		/// <value>The width of the binarized image (in pixels).</value>
		internal int WorkWidth
		{
			get
			{
                return workWidth;
			}
		}

		/// <summary>
		/// Gets the height of the binarized image.
		/// </summary>
		/// <value>The height of the binarized image (in pixels).</value>
		internal int WorkHeight
		{
			get
			{
                return workHeight;
			}
		}

		/// <summary>
		/// Gets the binarized pixels.
		/// </summary>
		internal bool[] Pixels
		{
			get
			{
				return pixels;
			}
		}

		/// <summary>
		/// Gets the histogram of the gray scale values, or null.
		/// </summary>
		internal int[] Histogram
		{
			get
			{
				return histogram;
			}
		}


		/// <summary>
		/// Expands the black-white bits of the source image to one value per pixel.
		/// </summary>
		private bool[] ExpandBits(ImageSource source)
		{
			int width;
			int height;
			int stride;
			byte[] bits = null;
			source.GetPixels(ref bits, out width, out height, out stride);
			// The array is sized by stride times 8, so the padding bits of the last byte of each
			// row have room. The row loop, however, advances by width.
			bool[] result = new bool[height * stride * 8];
			int end = width * height;
			int byteIndex = 0;
			for (int rowStart = 0; rowStart < end; rowStart += width)
			{
				int index = rowStart;
				int rowEnd = byteIndex + stride;
				while (byteIndex < rowEnd)
				{
					byte value = bits[byteIndex++];
					for (int bit = 0; bit < 8; bit++)
					{
						// The most significant bit is the leftmost pixel.
						result[index + bit] = (value & (128 >> bit)) != 0;
					}
					index += 8;
				}
			}
			return result;
		}

		/// <summary>
		/// Turns single light pixels with dark left, right, upper and lower neighbours dark.
		/// </summary>
		private void FillIsolatedPixels()
		{
			int width = workWidth;
			// Border rows and columns are skipped, so every neighbour read stays in range.
			int end = (workHeight - 1) * width - 1;
			int index = width + 1;
			bool[] values = pixels;
			while (index < end)
			{
				if (!values[index])
				{
					index++;
				}
				else if (values[index + 1])
				{
					// Runs of true pixels are skipped in steps. This checks a few pixels further
					// on but does not check every pixel in between.
					if (values[index + 4] && values[index + 5])
					{
						if (values[index + 8] && values[index + 9])
						{
							index += 11;
						}
						else
						{
							index += 7;
						}
					}
					else
					{
						index += 3;
					}
				}
				else
				{
					if (!values[index - 1] && !values[index - width] && !values[index + width])
					{
						values[index] = false;
					}
					index += 2;
				}
			}
		}

		private void Invert(bool[] values)
		{
			int count = workWidth * workHeight;
			for (int i = 0; i < count; i++)
			{
				values[i] = !values[i];
			}
		}

		private static int GetBitLevel(int x, int rowOffset, byte[] bits)
		{
			int byteIndex = rowOffset + (x >> 3);
			int bit = x % 8;
			if ((bits[byteIndex] & (128 >> bit)) != 0)
			{
				// A set bit maps to the top of the 0 to 765 gray range.
				return 765;
			}
			return 0;
		}

		/// <summary>
		/// Creates gray scale values of doubled width and height from black-white bits.
		/// </summary>
		private short[] UpscaleBits(byte[] bits, int stride, int width, int height)
		{
			short[] result = new short[width * height * 4];
			int lastColumn = width - 1;
			int lastRow = height - 1;
			int rowOffset = 0;
			int nextRowOffset = stride;
			for (int row = 0; row < lastRow; row++)
			{
				int top = row * width * 4;
				// Each source row writes two target rows. The second one starts at
				// (2·row+1)·2·width.
				int bottom = (2 * row + 1) * width * 2;
				for (int column = 0; column < lastColumn; column++)
				{
					int topLeft = GetBitLevel(column, rowOffset, bits);
					int topRight = GetBitLevel(column + 1, rowOffset, bits);
					int bottomLeft = GetBitLevel(column, nextRowOffset, bits);
					int bottomRight = GetBitLevel(column + 1, nextRowOffset, bits);
					result[top] = (short)topLeft;
					result[top + 1] = (short)((topLeft + topRight) >> 1);
					result[bottom] = (short)((topLeft + bottomLeft) >> 1);
					// The last source row and the last column are not interpolated and stay 0.
					result[bottom + 1] = (short)((topLeft + topRight + bottomLeft + bottomRight) >> 2);
					top += 2;
					bottom += 2;
				}
				rowOffset += stride;
				nextRowOffset += stride;
			}
			return result;
		}

		/// <summary>
		/// Creates gray scale values of doubled width and height by interpolation.
		/// </summary>
		private short[] UpscaleGray(short[] gray, int stride, int width, int height)
		{
			short[] result = new short[width * height * 4];
			int lastRow = height - 1;
			int doubledWidth = width * 2;
			for (int row = 1; row < lastRow; row++)
			{
				// The first and last rows and columns are skipped, so the neighbour reads stay in
				// range. Their targets stay 0.
				int index = row * stride + 1;
				int end = index + width - 2;
				int target = 2 * row * width * 2 + 2;
				while (index < end)
				{
					int value = gray[index];
					result[target] = gray[index];
					result[target + 1] = (short)((value + gray[index + 1]) >> 1);
					result[target + doubledWidth] = (short)((value + gray[index + stride]) >> 1);
					result[target + doubledWidth + 1] = (short)((value + (gray[index + 1] + gray[index + stride] + gray[index + stride + 1])) >> 2);
					index++;
					target += 2;
				}
			}
			return result;
		}

		/// <summary>
		/// Sets pixels light where enough of their neighbours are light.
		/// </summary>
		private static bool[] ApplyMajorityFilter(bool[] values, int width, int height, int threshold)
		{
			bool[] result = new bool[width * height];
			// The 0 to 765 threshold is scaled to a neighbour count of 0 to 5. For example, 510 /
			// 153 = 3.
			threshold /= 153;
			int lastRowStart = (height - 1) * width;
			for (int x = 0; x < width; x++)
			{
				result[x] = values[x];
				result[lastRowStart + x] = values[lastRowStart + x];
			}
			// Pixels are handled in pairs. The right pixel reuses the pair count and adds its own
			// three other neighbours.
			for (int i = width; i < lastRowStart; i += 2)
			{
				int pairCount = values[i] ? 1 : 0;
				if (values[i + 1])
				{
					pairCount++;
				}
				int count = pairCount;
				if (values[i - 1])
				{
					count++;
				}
				if (values[i - width])
				{
					count++;
				}
				if (values[i + width])
				{
					count++;
				}
				if (count > threshold)
				{
					result[i] = true;
				}
				if (values[i + 2])
				{
					pairCount++;
				}
				if (values[i - width + 1])
				{
					pairCount++;
				}
				if (values[i + width + 1])
				{
					pairCount++;
				}
				if (pairCount > threshold)
				{
					result[i + 1] = true;
				}
			}
			return result;
		}

		/// <summary>
		/// Binarizes with a global threshold, comparing the sum of each pixel and its four neighbours.
		/// </summary>
		private static void BinarizeAveraged(int width, int height, short[] gray, bool[] result, int threshold)
		{
			int lastRow = height - 1;
			int index = width;
			int lastRowStart = lastRow * width;
			// The sum of five gray values is compared with 5 × threshold, so the test is the same
			// as comparing their average.
			int sumThreshold = threshold * 5;
			for (int x = 0; x < width; x++)
			{
				result[x] = gray[x] > threshold;
				result[lastRowStart + x] = gray[lastRowStart + x] > threshold;
			}
			for (int row = 1; row < lastRow; row++)
			{
				result[index] = gray[index] > threshold;
				index++;
				int end = index + width - 2;
				while (index < end)
				{
					int sum = gray[index - 1] + gray[index] + gray[index + 1] + gray[index - width] + gray[index + width];
					result[index++] = sum > sumThreshold;
				}
				result[index] = gray[index] > threshold;
				index++;
			}
		}

		/// <summary>
		/// Binarizes with the local thresholds of the blocks.
		/// </summary>
		private static void BinarizeLocal(int width, int height, short[] gray, ThresholdTable table, bool[] result, int threshold)
		{
			// The offset 382 is half of 765, so a global threshold of 382 leaves the block
			// thresholds unchanged.
			int[] levels = table.GetThresholds(382 - threshold);
			int tableWidth = table.TableWidth;
			int rowStart = 0;
			int blockRowStart = 0;
			for (int row = 0; row < height; row++)
			{
				// Each block row covers BlockSize pixel rows. For example, rows 0 to 15 use block
				// row 0.
				if (row > 0 && row % ThresholdTable.BlockSize == 0)
				{
					blockRowStart += tableWidth;
				}
				int level = levels[blockRowStart];
				for (int x = 0; x < width; x++)
				{
					if (x > 0 && x % ThresholdTable.BlockSize == 0)
					{
						level = levels[blockRowStart + x / ThresholdTable.BlockSize];
					}
					result[rowStart + x] = gray[rowStart + x] > level;
				}
				rowStart += width;
			}
		}

		/// <summary>
		/// Binarizes with the local thresholds of the blocks, comparing the average of each pixel and its four neighbours.
		/// </summary>
		private static void BinarizeLocalAveraged(int width, int height, short[] gray, ThresholdTable table, bool[] result, int threshold)
		{
			int[] levels = table.GetThresholds(382 - threshold);
			int tableWidth = table.TableWidth;
			int rowStart = width;
			int blockRowStart = 0;
			int lastColumn = width - 1;
			int lastRow = height - 1;
			int lastRowStart = lastRow * width;
			for (int x = 0; x < width; x++)
			{
				// Border pixels are always set to true.
				result[x] = true;
				result[lastRowStart + x] = true;
			}
			for (int row = 1; row < lastRow; row++)
			{
				if (row > 1)
				{
					if (row % ThresholdTable.BlockSize == 0)
					{
						blockRowStart += tableWidth;
					}
					rowStart += width;
					result[rowStart - 1] = true;
				}
				result[rowStart] = true;
				int level = levels[blockRowStart];
				for (int x = 1; x < lastColumn; x++)
				{
					if (x % ThresholdTable.BlockSize == 0)
					{
						level = levels[blockRowStart + x / ThresholdTable.BlockSize];
					}
					int index = rowStart + x;
					int sum = gray[index] + gray[index + 1] + gray[index - 1] + gray[index - width] + gray[index + width];
					result[index] = sum / 5 > level;
				}
			}
		}


		/// <summary>
		/// Releases the binarized pixels.
		/// </summary>
		public void Dispose()
		{
			pixels = null;
		}

		internal enum Mode
		{
			None = 0,
			Save = 1,
			Read = 2
		}
	}
}
