/*
 * Finds round holes in a binary mask and scores them. ExtractComponent starts at the middle of a
 * component's top row and pairs upward and downward runs into candidate diameters. It checks
 * roundness with horizontal and diagonal runs, then collects square boxes that lie inside the mask
 * and within the radius range into a RectangleRegion. CreateBlock tests those boxes in order: the
 * inscribed circle's fill ratio must stay at or below 0.3, and for sides above 5 a surrounding
 * ring must pass as well. The first box whose confidence reaches the threshold becomes a
 * HoleShape.
 */
using System;
using System.Collections.Generic;
using System.Drawing;


namespace App
{
	internal class RectangleDetector : ComponentFilter
	{
		/// <summary>
		/// Passed unchanged to every TraceRuns call.
		/// </summary>
		private const double RunTolerance = 0.02;
		
		/// <summary>
		/// Accepted box sides must lie between twice minRadius and twice maxRadius.
		/// </summary>
		private int minRadius;
		
		private int maxRadius;
		
		private int tag;
		
		/// <summary>
		/// Largest deviation IsRoundShape allows between the estimated radius and the half height.
		/// </summary>
		private double roundnessTolerance = 0.25;
		
		/// <summary>
		/// Upper limit on the inner circle's fill ratio in CreateBlock.
		/// </summary>
		private double maxInnerFillRatio = 0.3;
		
		/// <summary>
		/// Ring width as a fraction of the inner radius.
		/// </summary>
		private double ringWidthFactor = 0.2;
		
		/// <summary>
		/// Upper limit on the ring's weighted foreground ratio in IsRingClear.
		/// </summary>
		private double maxRingFillRatio = 0.3;
		
		/// <summary>
		/// The base class gets one and a half times the minimum radius and twice the maximum: radii
		/// 10 and 20 give 15 and 40.
		/// </summary>
		internal RectangleDetector(int minRadius, int maxRadius) : base((int) (minRadius * 1.5), maxRadius * 2)
		{
			this.minRadius = minRadius;
			this.maxRadius = maxRadius;
		}
		
		internal int Tag
		{
			get
			{
				return this.tag;
			}
			set
			{
				this.tag = value;
			}
		}

		/// <summary>
		/// Returns a RectangleRegion over bounds holding every accepted box, or null when no run
		/// pair survives all checks. Every upward run is tried with every downward run, so one
		/// component can yield several boxes.
		/// </summary>
		internal override ImageBounds ExtractComponent(BinaryMask mask, ImageBounds bounds)
		{
			int left = bounds.Left;

			int top = bounds.Top;

			int right = bounds.Right;

			int bottom = bounds.Bottom;

			int width = right - left + 1;

			// Integer division rounds down: left 10 and right 19 give column 14.
			int centerX = (left + right) / 2;
			
			// The same limit, twice maxRadius, goes to every trace below.
			int maxRunLength = 2 * this.maxRadius;

			List<int> upRuns = new List<int>();

			// Both vertical traces start at the same pixel on the top row. Their run lengths are
			// later read as the distance covered above and below that row.
			mask.TraceRuns(centerX, top, BinaryMask.Direction.Up, maxRunLength, RunTolerance, upRuns);

			List<int> downRuns = new List<int>();

			mask.TraceRuns(centerX, top, BinaryMask.Direction.Down, maxRunLength, RunTolerance, downRuns);

			List<int> leftRuns = new List<int>();

			List<int> rightRuns = new List<int>();
			
			var rectangles = new System.Collections.Generic.List<System.Drawing.Rectangle>();

			for (int upIndex = 0; upIndex < upRuns.Count; upIndex++)
			{
				int upLength = upRuns[upIndex];

				for (int downIndex = 0; downIndex < downRuns.Count; downIndex++)
				{
					int downLength = downRuns[downIndex];
					// Only pairs whose vertical extent fits the bounds width as a circle chord go
					// on.
					if (IsRoundShape(width, upLength, downLength))
					{
						// The start pixel is counted once: up 6 and down 9 give a diameter of 16
						// and a radius of 8.0.
						int diameter = upLength + downLength + 1;

						double radius = diameter / 2d;

						// Top of the candidate circle, upLength rows above the start row.
						int rectTop = top - upLength;
						
						double distance, minDistance;
						
						int rectX, rectY, rectWidth, rectHeight;
						
						int centerY;
						
						// A lopsided pair means the start row is not the circle's middle row, so
						// the width is measured again through the estimated centre. Pairs
						// differing by at most 1 reuse the bounds width.
						if (Math.Abs(upLength - downLength) > 1)
						{
							// A diameter of 16 gives lowerHalf 7 and upperHalf 8, and 15 gives 7
							// for both. centerY sits lowerHalf rows below rectTop.
							int lowerHalf = (diameter - 1) / 2;
							
							int upperHalf = diameter / 2;
							
							int leftIndex, leftRunIndex;
							
							int rightIndex, rightRunIndex;
							
							int leftLength, rightLength;
							
							centerY = rectTop + lowerHalf;
							
							mask.TraceRuns(centerX, centerY, BinaryMask.Direction.Left, maxRunLength, RunTolerance, leftRuns);
							
							mask.TraceRuns(centerX, centerY, BinaryMask.Direction.Right, maxRunLength, RunTolerance, rightRuns);
							
							// begin widthLeft
							if (leftRuns.Count == 0 || rightRuns.Count == 0)
							{
								// Without a run on either side no width can be measured, so this
								// pair is dropped.
								continue;
							}
							
							// Picks the left run nearest the radius. Ties keep the earlier run
							// because only a strictly smaller distance replaces it. The right side
							// is chosen the same way.
							minDistance = Math.Abs(leftRuns[0] - radius);
							
							leftIndex = 0;
							
							for (leftRunIndex = 1; leftRunIndex < leftRuns.Count; leftRunIndex++)
							{
								distance = Math.Abs(leftRuns[leftRunIndex] - radius);
								
								if (distance < minDistance)
								{
									minDistance = distance;
									leftIndex = leftRunIndex;
								}
							}
							// end widthLeft
							
							// begin widthRight
							minDistance = Math.Abs(rightRuns[0] - radius);
							
							rightIndex = 0;
							
							for (rightRunIndex = 1; rightRunIndex < rightRuns.Count; rightRunIndex++)
							{
								distance = Math.Abs(rightRuns[rightRunIndex] - radius);
								
								if (distance < minDistance)
								{
									minDistance = distance;
									rightIndex = rightRunIndex;
								}
							}
							// end widthRight
							
							leftLength = leftRuns[leftIndex];
							
							rightLength = rightRuns[rightIndex];
							
							// If the measured width fails the roundness test, the pair is rejected
							// when either side run exceeds half the diameter. Otherwise the box
							// falls back to a diameter-wide square centred on centerX.
							if (!IsRoundShape(leftLength + rightLength + 1, lowerHalf, upperHalf))
							{
								if (leftLength > diameter / 2 || rightLength > diameter / 2)
								{
									continue;
								}
								// The cast truncates: centerX 14 and radius 7.5 give 6.
								rectX = (int) (centerX - radius);
								
								rectY = rectTop;
								
								rectWidth = diameter;
								
								rectHeight = diameter;
							}
							else
							{
								// The box spans the two chosen runs plus the centre pixel.
								rectX = centerX - leftLength;
								
								rectY = rectTop;
								
								rectWidth = leftLength + rightLength + 1;
								
								rectHeight = diameter;
							}
						}
						else
						{
							// A balanced pair puts the centre on the start row itself and uses the
							// full bounds width.
							centerY = top;
							
							rectX = left;
							
							rectY = centerY - upLength;
							
							rectWidth = right - left + 1;
							
							rectHeight = diameter;
						}
						
						// The four diagonal checks run in sequence, and each must pass before the
						// next trace starts. The same list is passed to every trace.
						List<int> diagonalRuns = new List<int>();

						mask.TraceRuns(centerX, centerY, BinaryMask.Direction.DownLeft, maxRunLength, RunTolerance, diagonalRuns);
						
						if (IsRunShorterThanRadius(diagonalRuns, radius))
						{
							mask.TraceRuns(centerX, centerY, BinaryMask.Direction.UpLeft, maxRunLength, RunTolerance, diagonalRuns);
							
							if (IsRunShorterThanRadius(diagonalRuns, radius))
							{
								mask.TraceRuns(centerX, centerY, BinaryMask.Direction.DownRight, maxRunLength, RunTolerance, diagonalRuns);
								
								if (IsRunShorterThanRadius(diagonalRuns, radius))
								{
									mask.TraceRuns(centerX, centerY, BinaryMask.Direction.UpRight, maxRunLength, RunTolerance, diagonalRuns);
									
									if (IsRunShorterThanRadius(diagonalRuns, radius))
									{
										// Squares the box by growing the shorter side and shifting
										// it back by half the growth: width 16 and height 13
										// become 16 by 16, with rectY decreased by 1.
										if (rectWidth > rectHeight)
										{
											int heightIncrease = rectWidth - rectHeight;
											
											rectHeight = rectWidth;
											
											rectY -= (heightIncrease / 2);
										}
										else if (rectWidth < rectHeight)
										{
											int widthIncrease = rectHeight - rectWidth;
											
											rectWidth = rectHeight;
											
											rectX -= (widthIncrease / 2);
										}
										
										// Keeps only boxes lying fully inside the mask, with right
										// and bottom edges strictly below Width and Height, and
										// with both sides between twice minRadius and twice
										// maxRadius.
										if (rectX >= 0 && rectY >= 0 && rectX + rectWidth < mask.Width && rectY + rectHeight < mask.Height && rectWidth >= 2 * this.minRadius && rectWidth <= 2 * this.maxRadius && rectHeight >= 2 * this.minRadius && rectHeight <= 2 * this.maxRadius)
										{
											System.Drawing.Rectangle rectangle = new System.Drawing.Rectangle(rectX, rectY, rectWidth, rectHeight);
											
											rectangles.Add(rectangle);
										}
									}
								}
							}
						}
					}
				}
			}
			upRuns.Clear();

			downRuns.Clear();

			leftRuns.Clear();

			rightRuns.Clear();
			
			// begin create result among areas
			if (rectangles.Count > 0)
			{
				// The region carries both the component bounds and the box list that CreateBlock
				// reads back.
				RectangleRegion region = new RectangleRegion(bounds);
				
				region.Rectangles = rectangles;
				
				return region;
			}
			// end create result among areas

			return null;
		}
		
		/// <summary>
		/// Scores the boxes of a region from ExtractComponent. Returns a HoleShape for the first
		/// box, in list order, that passes the inner and ring tests and reaches minConfidence, or
		/// null if none does.
		/// </summary>
		internal override DetectedBlock CreateBlock(BinaryMask mask, ImageBounds bounds, double minConfidence)
		{
			if (!(bounds is RectangleRegion))
			{
				// Any other bounds type is rejected instead of scored.
				throw new System.NotSupportedException();
			}
			RectangleRegion region = bounds as RectangleRegion;

			List<Rectangle> rectangles = region.Rectangles;
			
			// begin result doesn't exist
			if (rectangles == null || rectangles.Count == 0)
			{
				return null;
			}
			// end result doesn't exist
			
			for (int index = 0; index < rectangles.Count; index++)
			{
				Rectangle rectangle = rectangles[index];

				int rectX = rectangle.X;

				int rectY = rectangle.Y;

				int rectWidth = rectangle.Width;

				int rectHeight = rectangle.Height;
				
				// Scoring assumes a circle inscribed in a square. ExtractComponent squares every
				// box it adds, so a non-square box is treated as unsupported.
				if (rectWidth != rectHeight)
				{
					throw new System.NotSupportedException();
				}
				double size = rectHeight;

				double fillRatio = MeasureFillRatio(mask, rectX, rectY, rectWidth, rectHeight);

				// A box whose inscribed circle scores above maxInnerFillRatio is skipped without a
				// ring test.
				if (fillRatio > this.maxInnerFillRatio)
				{
					continue;
				}
				double innerRadius = size / 2d;

				// With ringWidthFactor 0.2, a side of 20 gives an inner radius of 10, an outer
				// radius of 12 and a ring 2 pixels wide.
				double outerRadius = innerRadius * (1d + this.ringWidthFactor);
				
				int ringWidth;
				
				double ringFillRatio;
				
				double confidence;
				
				// The ring is tested only when it is wider than half a pixel, which means sides
				// above 5. Smaller boxes are scored on the inner ratio alone.
				if (outerRadius - innerRadius > 0.5)
				{
					ringWidth = (int) Math.Round(outerRadius - innerRadius);
					
					if (!this.IsRingClear(mask, rectX, rectY, rectWidth, ringWidth, out ringFillRatio))
					{
						continue;
					}
					// The two ratios are averaged: inner 0.1 and ring 0.2 give 0.15, so confidence
					// is 0.85.
					fillRatio = (fillRatio + ringFillRatio) * 0.5;
				}
				
				confidence = 1d - fillRatio;

				if (confidence >= minConfidence)
				{
					Rectangle result = new Rectangle(rectX, rectY, rectWidth, rectHeight);

					// Confidence is rounded to two decimals only after the threshold test.
					return new HoleShape(result, Math.Round(confidence, 2));
				}
			}
			
			// begin nothing is found
			return null;
			// end nothing is found
		}

		/// <summary>
		/// Treats firstLength + secondLength as a vertical diameter, with width as a chord lying
		/// maxLength from one end. It estimates the radius that chord implies and accepts when that
		/// radius and the half height differ by at most roundnessTolerance, relative to the larger
		/// of the two.
		/// </summary>
		private bool IsRoundShape(int width, int firstLength, int secondLength)
		{
			int maxLength = Math.Max(firstLength, secondLength);

			int minLength = Math.Min(firstLength, secondLength);
			
			double maxAspectRatio = 1.8571428571428574;
			
			// The longer run may be at most about 1.857 times the shorter. One zero run gives an
			// infinite ratio and is rejected here. Two zero runs give NaN values, which end in
			// false below.
			if (maxLength / (double)minLength > maxAspectRatio)
			{
				return false;
			}

			double halfWidth = width / 2d;

			double halfHeight = (firstLength + secondLength) / 2d;

			double offset = maxLength - halfHeight;

			double relativeOffset = offset / halfHeight;

			// Width 18 with runs 6 and 10: halfHeight 8, offset 2, relativeOffset 0.25, factor
			// 0.9375, estimated radius about 9.30, deviation 1 − 8/9.30 ≈ 0.14, within 0.25.
			double factor = 1d - relativeOffset * relativeOffset;

			double estimatedRadius = Math.Sqrt(halfWidth * halfWidth / factor);
			
			double deviation;
			
			// Dividing the smaller value by the larger judges over- and under-estimates alike.
			if (estimatedRadius < halfHeight)
			{
				deviation = 1d - estimatedRadius / halfHeight;
			}
			else
			{
				deviation = 1d - halfHeight / estimatedRadius;
			}
			
			if (deviation <= this.roundnessTolerance)
			{
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Picks the run nearest 0.7 times the radius and reports whether it is shorter than the
		/// radius. An empty list counts as failure. Radius 10 with runs 3, 8 and 15: the target is
		/// 7, the nearest run is 8, and 8 &lt; 10 gives true.
		/// </summary>
		private bool IsRunShorterThanRadius(List<int> runs, double radius)
		{
			if (runs.Count == 0)
			{
				return false;
			}
			
			double expectedLength = radius * 0.7;

			double minDistance = Math.Abs(runs[0] - expectedLength);

			int nearestIndex = 0;

			for (int index = 1; index < runs.Count; index++)
			{
				double distance = Math.Abs(runs[index] - expectedLength);

				if (distance < minDistance)
				{
					minDistance = distance;

					nearestIndex = index;
				}
			}

			if (runs[nearestIndex] < radius)
			{
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Scores the circle inscribed in the box row by row, using height as the diameter and
		/// width only to centre each chord. The two end pixels of a chord weigh 1 each and add to
		/// the score when background. Interior pixels weigh 4 each and add when foreground. Returns
		/// the scored weight divided by the total weight.
		/// </summary>
		internal double MeasureFillRatio(BinaryMask mask, int left, int top, int width, int height)
		{
			double size = height;

			int innerWeight = 4;

			int edgeWeight = 1;
			
			int totalWeight = 0;

			int filledWeight = 0;
			
			for (int row = 0; row < height; row++)
			{
				double rowCenter = row + 0.5;

				// Half chord of a circle of diameter size at the row's middle: size 10 at row 0
				// gives sqrt(9.5 × 0.5) ≈ 2.18.
				double halfChord = Math.Sqrt((size - rowCenter) * rowCenter);
				
				int chordLength;
				
				// The chord length takes the parity of width so the chord centres exactly. Even
				// width 10 at row 0 gives 4, starting at column 3. Odd width 11 at row 0 gives
				// 2·round(2.79) − 1 = 5, starting at 3.
				if (width % 2 == 0)
				{
					chordLength = 2 * (int) Math.Round(halfChord);
				}
				else
				{
					chordLength = 2 * (int) Math.Round(halfChord + 0.5) - 1;
				}
				int chordStart = (width - chordLength) / 2;

				int foregroundCount;
					
				int rowWeight = 0;

				int y = top + row;
					
				if (chordLength > 0)
				{
					if (mask.IsBackground(left + chordStart, y))
					{
						rowWeight += edgeWeight;
					}
					totalWeight += edgeWeight;
						
					if (chordLength > 1)
					{
						if (mask.IsBackground(left + chordStart + chordLength - 1, y))
						{
							rowWeight += edgeWeight;
						}
						totalWeight += edgeWeight;
							
						if (chordLength > 2)
						{
							// Interior pixels are counted in one call over chordLength − 2
							// columns, starting just after the left end.
							foregroundCount = mask.CountForeground(y, left + chordStart + 1, chordLength - 2);

							rowWeight += foregroundCount * innerWeight;

							totalWeight += (chordLength - 2) * innerWeight;
						}
					}
				}
				filledWeight += rowWeight;
			}
			return filledWeight / (double) totalWeight;
		}
		
		/// <summary>
		/// Scores the ring between the box's inscribed circle and the circle inscribed in the box
		/// grown by ringWidth on every side. Each pixel weighs its rounded distance from the box
		/// centre and adds to the score when foreground. The ratio is returned through fillRatio,
		/// and the method passes when it is at most maxRingFillRatio.
		/// </summary>
		private bool IsRingClear(BinaryMask mask, int left, int top, int size, int ringWidth, out double fillRatio)
		{
			// outerSize has the same parity as size, so isEven serves both the outer and the inner
			// chords.
			int outerSize = size + (2 * ringWidth);
			
			bool isEven = outerSize % 2 == 0;
			
			int outerLeft = left - ringWidth;
			
			int outerTop = top - ringWidth;
			
			int centerX = left + size / 2;
			
			int centerY = top + size / 2;
			
			double rowCenter, halfChord;
			
			int chordLength, weight, innerChordLength, chordStart;
			
			int totalWeight = 0;
			
			int filledWeight = 0;
			
			// Mask edges are translated into outer-box coordinates so pixels outside the image are
			// skipped. With outerLeft −2, column 2 is the first one inside.
			int minX = -outerLeft;
			
			int maxX = mask.Width - outerLeft;
			
			int minY = -outerTop;
			
			int maxY = mask.Height - outerTop;
			
			// begin scanning the upper wave
			for (int row = 0; row < ringWidth; row++)
			{
				// Top band rows take the whole outer chord, since the inner circle does not reach
				// them.
				if (row >= minY)
				{
					rowCenter = row + 0.5;
					
					halfChord = Math.Sqrt((outerSize - rowCenter) * rowCenter);
					
					if (isEven)
					{
						chordLength = 2 * (int) Math.Round(halfChord);
					}
					else
					{
						chordLength = 2 * (int) Math.Round(halfChord + 0.5) - 1;
					}
					chordStart = (outerSize - chordLength) / 2;

					for (int column = chordStart; column < chordStart + chordLength; column++)
					{
						if (column >= minX && column < maxX)
						{
							weight = Distance(outerLeft + column, outerTop + row, centerX, centerY);
							
							totalWeight += weight;
							
							if (mask.IsForeground(outerLeft + column, outerTop + row))
							{
								filledWeight += weight;
							}
						}
					}
				}
			}
			// end scanning the upper wave
			
			// begin scanning the middle wave
			for (int row = ringWidth; row < ringWidth + size; row++)
			{
				rowCenter = row + 0.5;
				
				halfChord = Math.Sqrt((outerSize - rowCenter) * rowCenter);
				
				if (isEven)
				{
					chordLength = 2 * (int) Math.Round(halfChord);
				}
				else
				{
					chordLength = 2 * (int) Math.Round(halfChord + 0.5) - 1;
				}
				chordStart = (outerSize - chordLength) / 2;

				// The row centre is shifted into the inner box so the same formula gives the inner
				// chord. Size 20, ring 2, row 12 gives an outer chord of 24 and an inner chord of
				// 20.
				rowCenter -= ringWidth;
				
				halfChord = Math.Sqrt((size - rowCenter) * rowCenter);
				
				if (isEven)
				{
					innerChordLength = 2 * (int) Math.Round(halfChord);
				}
				else
				{
					innerChordLength = 2 * (int) Math.Round(halfChord + 0.5) - 1;
				}
				// chordLength now holds the width of one side of the ring, which is 2 in that
				// example. The left part then covers columns 0–1 and the right part 22–23.
				chordLength = (chordLength - innerChordLength) / 2;

				// beginning of the left part
				for (int column = chordStart; column < chordStart + chordLength; column++)
				{
					// Middle rows are the box's own rows, which ExtractComponent kept inside the
					// mask, so only the outward side of each part is bounds-checked.
					if (column >= minX)
					{
						weight = Distance(outerLeft + column, outerTop + row, centerX, centerY);
						
						totalWeight += weight;
						
						if (mask.IsForeground(outerLeft + column, outerTop + row))
						{
							filledWeight += weight;
						}
					}
				}
				// end of the left part
				
				// beginning of the right part
				for (int column = chordStart + chordLength + innerChordLength; column < outerSize - chordStart; column++)
				{
					if (column < maxX)
					{
						weight = Distance(outerLeft + column, outerTop + row, centerX, centerY);
						
						totalWeight += weight;
						
						if (mask.IsForeground(outerLeft + column, outerTop + row))
						{
							filledWeight += weight;
						}
					}
				}
				// end of the right part
			}
			// end scanning the middle wave

			for (int row = ringWidth + size; row < outerSize; row++)
			{
				// The bottom band mirrors the top band, checking only the bottom mask edge for
				// rows.
				if (row < maxY)
				{
					rowCenter = row + 0.5;
					
					halfChord = Math.Sqrt((outerSize - rowCenter) * rowCenter);
					
					if (isEven)
					{
						chordLength = 2 * (int) Math.Round(halfChord);
					}
					else
					{
						chordLength = 2 * (int) Math.Round(halfChord + 0.5) - 1;
					}
					chordStart = (outerSize - chordLength) / 2;

					for (int column = chordStart; column < chordStart + chordLength; column++)
					{
						if (column >= minX && column < maxX)
						{
							weight = Distance(outerLeft + column, outerTop + row, centerX, centerY);
							
							totalWeight += weight;
							
							if (mask.IsForeground(outerLeft + column, outerTop + row))
							{
								filledWeight += weight;
							}
						}
					}
				}
			}
			
			// If every ring pixel lies outside the mask, totalWeight is 0, the ratio is NaN, and
			// the test below fails.
			fillRatio = filledWeight / (double) totalWeight;
			
			if (fillRatio <= this.maxRingFillRatio)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Euclidean distance rounded to an integer: offsets 3 and 4 give 5.
		/// </summary>
		private int Distance(int x1, int y1, int x2, int y2)
		{
			int dx = x1 - x2;

			int dy = y1 - y2;
			
			return (int) Math.Round(Math.Sqrt(dx * dx + dy * dy));
		}
	}
}
