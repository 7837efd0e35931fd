/*
 * Holds a one-bit image region as a byte-per-pixel mask (255 for black foreground, 0 otherwise)
 * and answers run and gap queries over it. ExtractFromImage or FillFromFlags must run first: they
 * allocate the array and set the size that every query method reads. Setting Transposed swaps the
 * reported width and height and switches the index mapping, so the same bytes can be scanned along
 * rows or columns without copying. FindRuns and FindRunsInto collect foreground runs along one
 * line whose background share stays within a ratio. The TraceRuns methods walk from a point in one
 * of eight directions and report where foreground stretches end.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using Vintasoft.Imaging;

namespace App
{
	class BinaryMask
	{
		#region Fields

		/// <summary>
		/// One byte per pixel, row-major in the layout given at fill time; 255 is foreground and
		/// any other value background. Transposed never reorders these bytes.
		/// </summary>
		byte[] _bits;
		int _height;
		int _width;
		/// <summary>
		/// When true, convert_xy_to_byteArrayIndex maps (x, y) to x * _height + y instead of y *
		/// _width + x.
		/// </summary>
		bool _isTransposed;
		/// <summary>
		/// Output buffers of FindRuns, sized to _width and reused while long enough; entries past
		/// the last runCount keep older values.
		/// </summary>
		int[] _runStarts;
		int[] _runEnds;
		#endregion



		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="BinaryMask"/> class.
		/// </summary>
		internal BinaryMask()
		{
		}

		#endregion



		#region Properties

		internal int Height
		{
			get
			{
				return _height;
			}
		}

		internal int Width
		{
			get
			{
				return _width;
			}
		}

		internal bool Transposed
		{
			get
			{
				return _isTransposed;
			}
			set
			{
				// Swaps only on an actual change, so assigning the current value again leaves
				// width and height as they are.
				if (_isTransposed != value)
				{
					int temp = _width;
					_width = _height;
					_height = temp;
					_isTransposed = value;
				}
			}
		}

		internal int[] RunStarts
		{
			get
			{
				return _runStarts;
			}
		}

		/// <summary>
		/// Holds each run's length (end position minus start), because FindRuns passes this array
		/// as the lengths argument of FindRunsInto.
		/// </summary>
		internal int[] RunEnds
		{
			get
			{
				return _runEnds;
			}
		}

		#endregion



		#region Methods

		/// <summary>
		/// Extracts the mask from the region of one-bit image.
		/// </summary>
		/// <param name="image">Image.</param>
		/// <param name="roi">Region of interest.</param>
		/// <param name="progressStart">Progress start (in percents).</param>
		/// <param name="progressEnd">Progress end (in percents).</param>
		/// <param name="progress">Progress event handler.</param>
		/// <param name="isCanceled">The output value indicating whether the operation was canceled.</param>
		internal void ExtractFromImage(VintasoftImage image, Rectangle roi, double progressStart, double progressEnd, EventHandler<ProgressEventArgs> progress, out bool isCanceled)
		{
			// Any format other than the two one-bit formats throws before the mask is touched.
			if (image.PixelFormat != PixelFormat.Indexed1 && image.PixelFormat != PixelFormat.BlackWhite)
				throw new NotImplementedException();

			int left = roi.X;
			int top = roi.Y;
			int width = roi.Width;
			int height = roi.Height;

			int right = left + width;
			int bottom = top + height;

			// right and bottom are exclusive, so a roi that ends exactly on the image edge passes.
			if (left < 0 || right > image.Width || top < 0 || bottom > image.Height)
				throw new ArgumentException(StringTable.ReadText966Len86());

			// A new array is all zero, so every pixel starts as background and only foreground
			// needs writing; all-white bytes can therefore be skipped. Earlier mask data is
			// dropped.
			_bits = new byte[width * height];
			_width = width;
			_height = height;

			byte[] tgtBits = _bits;
			// Progress spreads over the rows: start 0, end 100 and 400 rows give an increment of
			// 0.25, so events 1, 2 ... 100 come after every fourth row.
			double nextPercentage = progressEnd - progressStart;
			double nextProgressLimit = progressStart;
			double progressIncrement = nextPercentage / height;
			int nextProgressLimitAsInt = (int)nextProgressLimit;

			PixelManipulator pixelManipulator = image.OpenPixelManipulator();
			pixelManipulator.LockPixels(roi, BitmapLockMode.Read);

			int rowDataLength = VintasoftBitmap.GetRowWidthInBytes(image.PixelFormat, width);
			byte[] rowData = new byte[rowDataLength];

			// For width 21 there are 2 full bytes and 5 tail pixels, taken from the high bits of
			// the third byte.
			int byteCount = width / 8;
			int remainingPixels = width % 8;
			try
			{
				byte value;
				byte mask;
				// With a black-and-white palette a zero bit is black and becomes foreground; the
				// else branch takes one bits as black.
				if (image.Palette.IsBlackWhite)
				{
					int index = 0;
					// For each row in the image
					for (int y = 0; y < height; y++)
					{
						pixelManipulator.ReadRowDataUnsafe(y, rowData, 0, rowDataLength);

						for (int bytePos = 0; bytePos < byteCount; bytePos++)
						{
							value = rowData[bytePos];

							// zero bits are black pixels
							if (value == 0)
							{
								tgtBits[index] = 255;
								tgtBits[index + 1] = 255;
								tgtBits[index + 2] = 255;
								tgtBits[index + 3] = 255;
								tgtBits[index + 4] = 255;
								tgtBits[index + 5] = 255;
								tgtBits[index + 6] = 255;
								tgtBits[index + 7] = 255;
							}
							else if (value != 255) // 255 is all white
							{
								// Bit 128 is the leftmost of the eight pixels and goes to index;
								// bit 1 goes to index + 7.
								if ((value & 128) == 0)
									tgtBits[index] = 255;

								if ((value & 64) == 0)
									tgtBits[index + 1] = 255;

								if ((value & 32) == 0)
									tgtBits[index + 2] = 255;

								if ((value & 16) == 0)
									tgtBits[index + 3] = 255;

								if ((value & 8) == 0)
									tgtBits[index + 4] = 255;

								if ((value & 4) == 0)
									tgtBits[index + 5] = 255;

								if ((value & 2) == 0)
									tgtBits[index + 6] = 255;

								if ((value & 1) == 0)
									tgtBits[index + 7] = 255;
							}

							index += 8;
						}

						// Remaining (tail) pixels, pixel count is < 8
						if (remainingPixels > 0)
						{
							value = rowData[byteCount];
							mask = 128;

							for (int x = 0; x < remainingPixels; x++)
							{
								if ((value & mask) == 0)
									tgtBits[index + x] = 255;

								mask >>= 1;
							}

							index += remainingPixels;
						}

						// raising the progress
						if (progress != null)
						{
							nextProgressLimit += progressIncrement;
							// An event is raised only when the integer percentage grows.
							if ((int)nextProgressLimit > nextProgressLimitAsInt)
							{
								ProgressEventArgs e = new ProgressEventArgs((int)nextProgressLimit, true);

								progress(this, e);

								nextProgressLimitAsInt = (int)nextProgressLimit;

								if (e.Cancel)
								{
									// The mask keeps the rows decoded so far; the finally block
									// still releases the image.
									isCanceled = true;
									return;
								}
							}
						}
					}
				}
				// the palette is inverted, one bits are black pixels
				else
				{
					int index = 0;
					// For each row in the image
					for (int y = 0; y < height; y++)
					{
						pixelManipulator.ReadRowDataUnsafe(y, rowData, 0, rowDataLength);

						for (int bytePos = 0; bytePos < byteCount; bytePos++)
						{
							value = rowData[bytePos];

							// With this palette 255 means eight black pixels, the reverse of the
							// branch above.
							if (value == 255)
							{
								tgtBits[index] = 255;
								tgtBits[index + 1] = 255;
								tgtBits[index + 2] = 255;
								tgtBits[index + 3] = 255;
								tgtBits[index + 4] = 255;
								tgtBits[index + 5] = 255;
								tgtBits[index + 6] = 255;
								tgtBits[index + 7] = 255;
							}
							else if (value != 0)
							{
								if ((value & 128) > 0)
									tgtBits[index] = 255;

								if ((value & 64) > 0)
									tgtBits[index + 1] = 255;

								if ((value & 32) > 0)
									tgtBits[index + 2] = 255;

								if ((value & 16) > 0)
									tgtBits[index + 3] = 255;

								if ((value & 8) > 0)
									tgtBits[index + 4] = 255;

								if ((value & 4) > 0)
									tgtBits[index + 5] = 255;

								if ((value & 2) > 0)
									tgtBits[index + 6] = 255;

								if ((value & 1) > 0)
									tgtBits[index + 7] = 255;
							}

							index += 8;
						}

						// Remaining (tail) pixels, pixel count is < 8
						if (remainingPixels > 0)
						{
							value = rowData[byteCount];
							mask = 128;

							for (int x = 0; x < remainingPixels; x++)
							{
								if ((value & mask) > 0)
									tgtBits[index + x] = 255;

								mask >>= 1;
							}

							index += remainingPixels;
						}

						// raising the progress
						if (progress != null)
						{
							nextProgressLimit += progressIncrement;
							if ((int)nextProgressLimit > nextProgressLimitAsInt)
							{
								ProgressEventArgs e = new ProgressEventArgs((int)nextProgressLimit, true);

								progress(this, e);

								nextProgressLimitAsInt = (int)nextProgressLimit;

								if (e.Cancel)
								{
									isCanceled = true;
									return;
								}
							}
						}
					}
				}
			}
			finally
			{
				// Runs whether the loop ends, is canceled or throws; false is passed because
				// pixels were only read.
				pixelManipulator.UnlockPixels();
				image.ClosePixelManipulator(false);
			}
			isCanceled = false;
		}


		/// <summary>
		/// Builds the mask from a row-major flag array that needs at least width * height entries;
		/// true becomes 255. Progress and cancellation work as in ExtractFromImage, and
		/// _isTransposed is left as it was.
		/// </summary>
		internal void FillFromFlags(int width, int height, bool[] pixelStates, double progressStart, double progressEnd, EventHandler<ProgressEventArgs> progress, out bool isCanceled)
		{
			_bits = new byte[width * height];
			_width = width;
			_height = height;

			byte[] tgtBits = _bits;
			double nextPercentage = progressEnd - progressStart;
			double nextProgressLimit = progressStart;
			double progressIncrement = nextPercentage / height;
			int nextProgressLimitAsInt = (int)nextProgressLimit;

			int index = 0;
			for (int y = 0; y < height; y++)
			{
				for (int x = 0; x < width; x++)
				{
					if (pixelStates[index])
						tgtBits[index] = 255;
					index++;
				}

				// raising the progress
				if (progress != null)
				{
					nextProgressLimit += progressIncrement;
					if ((int)nextProgressLimit > nextProgressLimitAsInt)
					{
						ProgressEventArgs e = new ProgressEventArgs((int)nextProgressLimit, true);

						progress(this, e);

						nextProgressLimitAsInt = (int)nextProgressLimit;

						if (e.Cancel)
						{
							isCanceled = true;
							return;
						}
					}
				}
			}
			isCanceled = false;
		}



		/// <summary>
		/// Results land in RunStarts and RunEnds and are overwritten by the next call.
		/// </summary>
		internal void FindRuns(
			int x0, int y0,
			int maxRunSize, int minRunSize,
			int searchLength,
			double maxRatio,
			out int runCount)
		{
			// The buffers are sized by the width and reused on later calls while large enough.
			if (_runStarts == null || _runStarts.Length < _width)
			{
				_runStarts = new int[_width];
				_runEnds = new int[_width];
			}

			FindRunsInto(
				x0, y0,
				maxRunSize, minRunSize,
				searchLength, maxRatio,
				_runStarts, _runEnds,
				out runCount);
		}

		/// <summary>
		/// Scans one line with x0 fixed and the first mapping coordinate (y here) moving: row x0 of
		/// the stored array, or a stored column when transposed. It records foreground runs
		/// starting at or after y0, at least minRunSize long, ending by y + searchLength and y0 +
		/// maxRunSize, with gaps within maxRatio. One start can yield several runs of growing
		/// length. The output arrays need room for all of them.
		/// </summary>
		internal void FindRunsInto(
			int x0, int y0,
			int maxRunSize, int minRunSize,
			int searchLength,
			double maxRatio,
			int[] runPositions,
			int[] runLengths,
			out int runCount)
		{
			runCount = 0;

			int width = _width;
			// Example: y0 0, maxRunSize 10, minRunSize 3 give maxEnd 10 and yMax 7, the last start
			// that still fits a minimum run.
			int maxEnd = y0 + maxRunSize;

			int y = y0;
			int yMax = y0 + (maxRunSize - minRunSize);

			// Foreground continuing from just before y0 began outside the range, so its remainder
			// is skipped rather than taken as a start.
			if (y0 > 0 && IsForeground(y0 - 1, x0))
			{
				while (y <= yMax && _bits[convert_xy_to_byteArrayIndex(y, x0)] == 255)
					y++;
			}

			// searchLength 10 and maxRatio 0.2 allow 2 background pixels per start.
			int maxGapCount = (int)(searchLength * maxRatio);

			while (y <= yMax)
			{
				while (y <= yMax && IsBackground(y, x0))
					y++;

				int gapCount = 0;
				int end = Math.Min(y + searchLength, maxEnd);
				// position starts on the last pixel of a minimum-length run.
				int position = y + minRunSize - 1;
				bool isPrefixCounted = false;

				while (position < end)
				{
					// Background met after the minimum length counts as gaps that a longer run
					// must bridge.
					while (position < end && IsBackground(position, x0))
					{
						position++;
						gapCount++;
					}

					if (position >= end)
						break;

					// Background inside the first minRunSize - 1 pixels is added once per start.
					if (!isPrefixCounted)
					{
						gapCount += CountForeground(x0, y, minRunSize - 1);
						isPrefixCounted = true;
					}

					// Too many gaps ends this start; runs already recorded for it stay.
					if (gapCount > maxGapCount)
						break;

					while (position < end && _bits[convert_xy_to_byteArrayIndex(position, x0)] == 255)
						position++;

					// A run ends only where foreground stops: inside the window, at the line end
					// (position == width, tested first so IsBackground never reads past it), or
					// before background just beyond the window.
					if (position < end || position == width || IsBackground(position, x0))
					{
						int runLength = position - y;
						// Example with the values above and pixels F F F B F F B B B F from 0:
						// length 3 is recorded with 0 gaps, then length 6 with 1 gap <= (int)(6 *
						// 0.2) = 1; the next pass reaches 4 gaps and breaks.
						if (gapCount <= (int)(runLength * maxRatio))
						{
							runPositions[runCount] = y;
							runLengths[runCount] = runLength;
							runCount++;
						}
					}
				}

				// Skips the foreground holding this start, so in the example the next start is 4.
				while (y <= yMax && _bits[convert_xy_to_byteArrayIndex(y, x0)] == 255)
					y++;
			}
		}



		/// <summary>
		/// Traces the runs in the specified direction.
		/// </summary>
		/// <param name="x0">The x0.</param>
		/// <param name="y0">The y0.</param>
		/// <param name="direction">The direction.</param>
		/// <param name="limit">The limit.</param>
		/// <param name="maxRatio">The maximum ratio.</param>
		/// <param name="gapPositions">The gap positions.</param>
		internal void TraceRuns(int x0, int y0, Direction direction, int limit, double maxRatio, List<int> gapPositions)
		{
			bool isMinLengthReached;
			bool isMaxLengthReached;
			TraceRunsWithEdges(x0, y0, direction, limit, maxRatio, gapPositions, out isMinLengthReached, out isMaxLengthReached);
		}

		/// <summary>
		/// Traces the runs in the specified direction.
		/// </summary>
		/// <param name="x0">The x0.</param>
		/// <param name="y0">The y0.</param>
		/// <param name="direction">The direction.</param>
		/// <param name="limit">The limit.</param>
		/// <param name="maxRatio">The maximum ratio.</param>
		/// <param name="gapPositions">The gap positions.</param>
		/// <param name="isMinLengthReached">The value indicating whether the image edge is reached.</param>
		/// <param name="isMaxLengthReached">The value indicating whether the limit is reached.</param>
		internal void TraceRunsWithEdges(int x0, int y0, Direction direction, int limit, double maxRatio, List<int> gapPositions, out bool isMinLengthReached, out bool isMaxLengthReached)
		{
			// y grows downward, so Up is dy = -1. A value outside the enum leaves both at 0 and
			// TraceRunsByStep throws.
			int dx = 0;
			int dy = 0;

			switch (direction)
			{
				case Direction.Right:
					dx = 1;
					break;

				case Direction.Left:
					dx = -1;
					break;

				case Direction.Up:
					dy = -1;
					break;

				case Direction.Down:
					dy = 1;
					break;

				case Direction.UpLeft:
					dx = -1;
					dy = -1;
					break;

				case Direction.UpRight:
					dx = 1;
					dy = -1;
					break;

				case Direction.DownLeft:
					dx = -1;
					dy = 1;
					break;

				case Direction.DownRight:
					dx = 1;
					dy = 1;
					break;
			}

			TraceRunsByStep(x0, y0, dx, dy, limit, maxRatio, gapPositions, out isMinLengthReached, out isMaxLengthReached);
		}

		/// <summary>
		/// Returns the number of background pixels in the run of the specified length.
		/// </summary>
		/// <param name="x0">The x0.</param>
		/// <param name="y0">The y0.</param>
		/// <param name="limit">The run length.</param>
		internal int CountForeground(int x0, int y0, int limit)
		{
			// Counts entries that are not 255, moving along the first mapping coordinate: _height
			// bytes per step when transposed, 1 otherwise. A limit of 0 returns 0.
			int count = 0;

			int index = convert_xy_to_byteArrayIndex(y0, x0);

			if (_isTransposed)
			{
				for (int i = 0; i < limit; i++)
				{
					if (_bits[index] != 255)
						count++;
					index += _height;
				}
			}
			else
			{
				for (int i = 0; i < limit; i++)
				{
					if (_bits[index] != 255)
						count++;
					index += 1;
				}
			}

			return count;
		}

		/// <summary>
		/// Go through convert_xy_to_byteArrayIndex, so they follow Transposed; FindRunsInto passes
		/// its moving coordinate first.
		/// </summary>
		internal bool IsForeground(int x, int y)
		{
			return _bits[convert_xy_to_byteArrayIndex(x, y)] == 255;
		}

		internal bool IsBackground(int x, int y)
		{
			return _bits[convert_xy_to_byteArrayIndex(x, y)] != 255;
		}

		/// <summary>
		/// Index the stored array directly with y * _width + x, ignoring Transposed, while _width
		/// still holds the swapped value.
		/// </summary>
		internal bool IsForegroundAt(int x, int y)
		{
			return _bits[y * _width + x] == 255;
		}

		internal bool IsBackgroundAt(int x, int y)
		{
			return _bits[y * _width + x] != 255;
		}

		/// <summary>
		/// Example: a 5 x 3 mask maps (2, 1) to 7; once transposed (width 3, height 5), (1, 2) maps
		/// to 1 * 5 + 2 = 7, the same byte.
		/// </summary>
		int convert_xy_to_byteArrayIndex(int x, int y)
		{
			if (_isTransposed)
			{
				return x * _height + y;
			}
			else
			{
				return y * _width + x;
			}
		}

		/// <summary>
		/// Traces the runs with the specified step.
		/// </summary>
		/// <param name="x0">The array x index 0.</param>
		/// <param name="y0">The array y index 0.</param>
		/// <param name="dx">The move by x step</param>
		/// <param name="dy">The move by y step</param>
		/// <param name="limit">The limit.</param>
		/// <param name="maxRatio">The maximum ratio.</param>
		/// <param name="gapPositions">The gap positions.</param>
		/// <param name="isMinLengthReached">The value indicating whether the image edge is reached.</param>
		/// <param name="isMaxLengthReached">The value indicating whether the limit is reached.</param>
		void TraceRunsByStep(int x0, int y0, int dx, int dy, int limit, double maxRatio, List<int> gapPositions, out bool isMinLengthReached, out bool isMaxLengthReached)
		{
			int width = _width;
			int height = _height;
			byte[] bits = _bits;
			// gapPositions is cleared first, so it holds only this walk's results.
			gapPositions.Clear();

			int xN = x0;
			int yN = y0;

			int position;

			// For a diagonal, the nearer border on either axis ends the walk.
			int distanceUp = y0;
			int distanceDown = height - y0 - 1;
			int distanceLeft = x0;
			int distanceRight = width - x0 - 1;

			int edgeDistance;
			if (dx < 0)
			{
				if (dy < 0)
					edgeDistance = Math.Min(distanceLeft, distanceUp);
				else if (dy > 0)
					edgeDistance = Math.Min(distanceLeft, distanceDown);
				else
					edgeDistance = distanceLeft;
			}
			else if (dx > 0)
			{
				if (dy < 0)
					edgeDistance = Math.Min(distanceRight, distanceUp);
				else if (dy > 0)
					edgeDistance = Math.Min(distanceRight, distanceDown);
				else
					edgeDistance = distanceRight;
			}
			else
			{
				if (dy < 0)
					edgeDistance = distanceUp;
				else if (dy > 0)
					edgeDistance = distanceDown;
				else
					throw new NotImplementedException();
			}

			// Example: start x 5 moving Right on width 20 gives edgeDistance 14, and limit 10
			// makes size 10.
			int size = Math.Min(edgeDistance, limit);

			// Nothing to walk, so gapPositions stays empty.
			if (size == 0)
			{
				isMinLengthReached = edgeDistance == 0;
				isMaxLengthReached = limit == 0;
				return;
			}

			// Size 10 and maxRatio 0.3 allow 3 background pixels; Math.Round rounds halves to
			// even.
			int maxGaps = (int)Math.Round(size * maxRatio);
			int count = 0;

			bool hasForeground = false;

			for (int i = 0; i < size; i++)
			{
				// Stepping before reading means the start pixel is never tested.
				xN += dx;
				yN += dy;

				position = convert_xy_to_byteArrayIndex(xN, yN);

				if (bits[position] == 255)
				{
					hasForeground = true;
				}
				else
				{
					// i is the length walked before this background pixel: with pixels F F F B F F
					// B, entries 3 and 6 are added (ratios 0/3 and 1/6).
					if (hasForeground && count / (double)i <= maxRatio)
					{
						gapPositions.Add(i);
					}

					// Stops on the background pixel that exceeds the budget; since i < size here,
					// both flags come out false.
					if (count >= maxGaps)
					{
						isMinLengthReached = i == edgeDistance;
						isMaxLengthReached = i == limit;
						return;
					}

					count += 1;
					hasForeground = false;
				}
			}
			// The last stretch counts if the walk hit the image edge, even with no foreground, or
			// if it ended on foreground with background one step beyond. The edge test comes
			// first, so no pixel outside the image is read.
			if (size == edgeDistance || hasForeground && bits[convert_xy_to_byteArrayIndex(xN + dx, yN + dy)] != 255)
			{
				if (count / (double)size <= maxRatio)
				{
					gapPositions.Add(size);
				}
			}
			isMinLengthReached = size == edgeDistance;
			isMaxLengthReached = size == limit;
		}

		#endregion


		#region Enumerations

		internal enum Direction
		{
			Left = 0,
			Right = 1,
			Up = 2,
			Down = 3,
			UpLeft = 4,
			UpRight = 5,
			DownLeft = 6,
			DownRight = 7
		}
		#endregion
	}
}
