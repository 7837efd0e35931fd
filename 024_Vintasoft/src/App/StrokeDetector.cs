using System;
using System.Collections.Generic;
using System.Drawing;

namespace App
{
	/// <summary>
	/// Finds objects bounded by a top and a bottom split line on a binary
	/// image and traces their outlines.
	/// </summary>
	internal class StrokeDetector : ComponentFilter
	{
		private double barrierRatio = 0.4;
		private int outlineMargin = 1;
		/// <summary>
		/// Base is given the width range minWidth to 1.5 times maxWidth, wider than the final width
		/// check further down, so candidates pass here and are then judged on their averaged width.
		/// </summary>
		internal StrokeDetector(int minWidth, int maxWidth, int minLength, int maxLength, bool firstOption,
			bool secondOption, int maxAngle, double curvature, bool checkBulges, int mode,
			int extraIterations) : base(minWidth, (int)(maxWidth * 1.5))
		{
			this.minWidth = minWidth;
			this.maxWidth = maxWidth;
			this.minLength = minLength;
			this.maxLength = maxLength;
			this.firstOption = firstOption;
			this.secondOption = secondOption;
			// The constant is pi/180, so maxAngle is in degrees; for example 10 degrees gives a
			// maximum horizontal shift of about 0.176 pixels per row.
			this.maxSlope = Math.Tan(0.01745329251994329576923690768489 *
				maxAngle);
			this.curvature = curvature;
			this.checkBulges = checkBulges;
			this.mode = mode;
			this.extraIterations = extraIterations;
		}
		private int minWidth;
		private int maxWidth;
		private int minLength;
		private int maxLength;
		private bool checkBulges;
		private double maxSlope;
		private bool firstOption;
		private bool secondOption;
		private double curvature;
		private int mode;
		private int extraIterations;
		private int index;
		internal int Index
		{
			get
			{
				return index;
			}
			set
			{
				index = value;
			}
		}
		/// <summary>
		/// Tries to find object on processed binary image, starting from
		/// specified bounds.
		/// </summary>
		/// <param name="mask">
		/// Processed binary image.
		/// </param>
		/// <param name="bounds">
		/// Starting bounds.
		/// </param>
		/// <returns>
		/// <see cref="SlantedQuad"/> object,
		/// if the object has been found successfully;
		/// null, otherwise.
		/// </returns>
		internal override ImageBounds ExtractComponent(BinaryMask mask, ImageBounds bounds)
		{
			int left = bounds.Left;
			int top = bounds.Top;
			int right = bounds.Right;
			// width of processed object
			int size = right - left + 1;
			// Runs accepted as split lines are between 0.6 and 1.5 times the object width; for a
			// width of 10 that is 6 to 15 pixels.
			int maxRun = (int)Math.Ceiling(size * 1.5);
			int minRun = (int)Math.Round(size * 0.6);
			// distance between processed row and current split line
			int step = size * 2;
			bool found, tooFar, tooClose;
			int topStart, topEnd, topShift;
			// The first probe looks straight up (slope 0) at twice the object width, within a
			// horizontal margin of step + 2.
			FindSplitLine(BinaryMask.Direction.Up, mask, left, right, top, 0.0, step,
				step + 2, minRun, maxRun, false, out found, out tooFar,
				out tooClose, out topStart, out topEnd, out topShift);
			// If no run is found, extra probes move one row further out each time; tooClose means
			// the probed row left the image, so no retry can succeed.
			if (!found)
			{
				if (tooClose)
					// split line is outside the image
					return null;
				else
					if (extraIterations > 0)
					{ // perform additional iterations
						for (int i = 0; i < extraIterations; i++)
						{
							FindSplitLine(BinaryMask.Direction.Up, mask, left, right, top,
								0.0, step + 1 + i, step + 2, minRun, maxRun,
								false, out found, out tooFar, out tooClose,
								out topStart, out topEnd, out topShift);
							if (found) break;
							if (tooClose)
								return null;
						}
						if (!found)
							// object not found
							return null;
					}
					else
						// object not found
						return null;
			}
			int bottomStart, bottomEnd, bottomShift;
			FindSplitLine(BinaryMask.Direction.Down, mask, left, right, top, 0.0, step,
				step + 2, minRun, maxRun, false, out found, out tooFar,
				out tooClose, out bottomStart, out bottomEnd, out bottomShift);
			if (!found)
			{
				if (tooClose)
					// split line is outside the image
					return null;
				else
					if (extraIterations > 0)
					{ // perform additional iterations
						for (int i = 0; i < extraIterations; i++)
						{
							FindSplitLine(BinaryMask.Direction.Down, mask, left, right, top,
								0.0, step + 1 + i, step + 2, minRun, maxRun,
								false, out found, out tooFar, out tooClose,
								out bottomStart, out bottomEnd, out bottomShift);
							if (found) break;
							if (tooClose)
								return null;
						}
						if (!found)
							// object not found
							return null;
					}
					else
						// object not found
						return null;
			}
			// calculate tangent between top and bottom split lines
			int dx = (bottomStart + bottomEnd) / 2 - (topStart + topEnd) / 2;
			// The +1 keeps the divisor from being zero if both shifts are equal, so the slope is
			// always finite.
			int dy = bottomShift - topShift + 1;
			int topRow = top + topShift;
			int bottomRow = top + bottomShift;
			double topSlope = dx / (double)dy;
			// current estimation of bottom tangent
			double bottomSlope = topSlope;
			// left bound of the top split line
			int topLeft = topStart;
			// right bound of the top split line
			int topRight = topEnd;
			// left bound of the bottom split line
			int bottomLeft = bottomStart;
			// right bound of the bottom split line
			int bottomRight = bottomEnd;
			// going up
			int upDistance = top - topRow + step;
			// Each pass looks one step further up with the current slope; the loop only ends
			// through a break, either at the image edge or when a row is neither a run nor empty.
			while (upDistance >= 0)
			{
				FindSplitLine(BinaryMask.Direction.Up, mask, left, right, top, topSlope, upDistance,
					step / 2, minRun, maxRun, true, out found, out tooFar,
					out tooClose, out topStart, out topEnd, out topShift);
				if (!found)
				{
					if (tooClose)
						break;
					else
						if (!tooFar)
						{
							if (extraIterations > 0)
							{ // perform additional iterations
								for (int i = 0; i < extraIterations; i++)
								{
									// Extra probes move one row at a time before the next full
									// step is taken.
									upDistance++;
									FindSplitLine(BinaryMask.Direction.Up, mask, left,
										right, top, topSlope, upDistance, step / 2, minRun, maxRun,
										true, out found, out tooFar,
										out tooClose, out topStart, out topEnd,
										out topShift);
									if (tooClose || found || tooFar)
										break;
								}
								if (tooClose || (!found && !tooFar))
									break;
							}
							else
								// object not found
								break;
						}
				}
				if (found)
				{
					// update top row
					topRow = top - upDistance;
					// update left and right horizontal positions
					topLeft = topStart;
					topRight = topEnd;
					// Start and end are offsets from left and right, so their sum over twice the
					// shift is the average horizontal drift per row, and it is averaged into the
					// estimate.
					double slope = (topStart + topEnd) /
						(2.0 * topShift);
					// update top tangent estimation
					topSlope = (topSlope + slope) / 2.0;
				}
				// upDistance only grows, so this loop ends only through a break.
				upDistance += step;
			}
			// going down
			int downDistance = bottomRow - top + step;
			// Same search downward; bottomSlope starts at the top estimate.
			while (downDistance >= 0)
			{
				FindSplitLine(BinaryMask.Direction.Down, mask, left, right, top, bottomSlope, downDistance,
					step / 2, minRun, maxRun, true, out found, out tooFar,
					out tooClose, out bottomStart, out bottomEnd, out bottomShift);
				if (!found)
				{
					if (tooClose)
						break;
					else
						if (!tooFar)
						{
							if (extraIterations > 0)
							{ // perform additional iterations
								for (int i = 0; i < extraIterations; i++)
								{
									downDistance++;
									FindSplitLine(BinaryMask.Direction.Down, mask, left, right,
										top, bottomSlope, downDistance, step / 2, minRun, maxRun, true,
										out found, out tooFar, out tooClose,
										out bottomStart, out bottomEnd, out bottomShift);
									if (tooClose || found || tooFar)
										break;
								}
								if (tooClose || (!found && !tooFar))
									break;
							}
							else
								// object not found
								break;
						}
				}
				if (found)
				{
					// update bottom row
					bottomRow = top + downDistance;
					// update left and right horizontal positions
					bottomLeft = bottomStart;
					bottomRight = bottomEnd;
					double slope = (bottomStart + bottomEnd) /
						(2.0 * bottomShift);
					// update bottom tangent estimation
					bottomSlope = (bottomSlope + slope) / 2.0;
				}
				downDistance += step;
			}
			// sanity check, if the object contains splitters
			if (top == topRow || top == bottomRow)
				return null;
			// check vertical distance between top and bottom splitters
			if (bottomRow - topRow >= maxLength || bottomRow - topRow < minLength / 2)
				return null;
			// check tangents, if they are too different - skip object
			if (Math.Abs(topSlope - bottomSlope) > 0.30)
				return null;
			// calculate slope of middle line
			double middleSlope = (bottomLeft - topLeft + bottomRight - topRight) / 2.0 /
				(bottomRow - topRow);
			if (Math.Abs(middleSlope) > maxSlope)
				return null;
			// convert to global coordinates
			int topLeftX = left + topLeft;
			int topRightX = right + topRight;
			int topWidth = topRightX - topLeftX + 1;
			int bottomLeftX = left + bottomLeft;
			int bottomRightX = right + bottomRight;
			int bottomWidth = bottomRightX - bottomLeftX + 1;
			// top and bottom widths must be comparable
			if (topWidth > bottomWidth * 2 ||
				bottomWidth > topWidth * 2)
				return null;
			// check object width
			int width = (bounds.Width + topWidth + bottomWidth + 1) / 3;
			if (width > maxWidth ||
				width < minWidth)
				// wrong width
				return null;
			// create split-object
			SlantedQuad quad = new SlantedQuad(bounds);
			quad.Slope = middleSlope;
			quad.TopLeft = new Point(topLeftX, topRow);
			quad.TopRight = new Point(topRightX, topRow);
			quad.BottomRight = new Point(bottomRightX, bottomRow);
			quad.BottomLeft = new Point(bottomLeftX, bottomRow);
			return quad;
		}
		/// <summary>
		/// Tries to extract object's border from the specified image
		/// (expensive method).
		/// </summary>
		/// <param name="mask">
		/// Input binary image.
		/// </param>
		/// <param name="bounds">
		/// Split-object.
		/// </param>
		/// <param name="minFilling">
		/// Minimal part of rows that must belong to the object.
		/// </param>
		/// <returns>
		/// <see cref="ContourShape"/> object,
		/// if the border detection is successful;
		/// null, otherwise.
		/// </returns>
		internal override DetectedBlock CreateBlock(BinaryMask mask, ImageBounds bounds, double minFilling)
		{
			// Only bounds made by FindCandidate can be traced here.
			if (!(bounds is SlantedQuad))
				throw new NotImplementedException();
			SlantedQuad quad = (SlantedQuad)bounds;
			// top part of outline
			List<Point> topPoints = new List<Point>();
			// right side of outline
			List<Point> rightPoints = new List<Point>();
			// bottom part of outline
			List<Point> bottomPoints = new List<Point>();
			// left side of outline
			List<Point> leftPoints = new List<Point>();
			int runStart, runEnd, barrierLeft, barrierRight;
			// vertical position of top split line
			int topY = quad.TopLeft.Y;
			// left position of top split line
			int topLeftX = quad.TopLeft.X;
			// right position of top split line
			int topRightX = quad.TopRight.X;
			// width of top split line
			int topWidth = topRightX - topLeftX + 1;
			// vertical position of bottom split line
			int bottomY = quad.BottomRight.Y;
			// left position of bottom split line
			int bottomLeftX = quad.BottomLeft.X;
			// right position of bottom split line
			int bottomRightX = quad.BottomRight.X;
			// width of bottom split line
			int bottomWidth = bottomRightX - bottomLeftX + 1;
			// average width of the object
			int thickness = (bounds.Width + topWidth + bottomWidth + 1) / 3;
			// search margin around each split line
			int margin = (int)Math.Ceiling(thickness * barrierRatio);
			// slope of the left border
			double leftSlope = (bottomLeftX - topLeftX) / (double)
				(bottomY - topY);
			// slope of the right border
			double rightSlope = (bottomRightX - topRightX) / (double)
				(bottomY - topY);
			// slope of the middle line
			double middleSlope = (leftSlope + rightSlope) / 2.0;
			// maximum allowable width above top splitter
			int maxTopWidth = (int)Math.Round(topWidth * 1.20);
			int topCurLeft = topLeftX;
			int topCurRight = topRightX;
			int topCurY = topY;
			bool topComplete = true;
			bool bottomComplete = true;
			// follow the object upward from the top split line
			while (topCurY > 0)
			{
				int from = Math.Max(0, topCurLeft - margin);
				int to = Math.Min(mask.Width, topCurRight + margin + 1);
				if (FindLongestRun(mask, from, to, topCurY - 1, 1, maxTopWidth,
					out runStart, out runEnd))
				{
					topCurLeft = runStart;
					topCurRight = runEnd;
					// The barriers extend the object's side borders past the split line, so the
					// run must stay between them.
					barrierLeft = topLeftX + Scale(topCurY - topY, leftSlope);
					barrierRight = topRightX + Scale(topCurY - topY, rightSlope);
					if (topCurRight < barrierLeft || topCurLeft > barrierRight)
					{
						// Mode 2 rejects the object when either end is blocked; mode 1 rejects it
						// only when both ends are.
						if (mode == 2)
						{
							return null;
						}
						topComplete = false;
						break;
					}
					topCurY--;
				}
				else
				{
					// A row with no run that is mostly black counts as the end running into other
					// ink, so that end is incomplete; a row that is not mostly black ends the
					// object cleanly.
					if (!IsMostlyForeground(mask, topCurLeft, topCurRight + 1, topCurY - 1))
					{
						break;
					}
					if (mode == 2)
					{
						return null;
					}
					topComplete = false;
					break;
				}
			}
			// extend top line
			if (topCurRight - topCurLeft < topRightX - topLeftX)
			{
				int extension = (topRightX - topLeftX - (topCurRight - topCurLeft)) / 2;
				topCurLeft -= extension;
				topCurRight += extension;
			}
			// add top split line to path
			topPoints.Add(new Point(topLeftX - outlineMargin, topY - 1));
			if (topY != topCurY)
			{
				topPoints.Add(new Point(topCurLeft - outlineMargin, topCurY - 1));
				topPoints.Add(new Point(topCurRight + outlineMargin, topCurY - 1));
			}
			topPoints.Add(new Point(topRightX + outlineMargin, topY - 1));
			// maximum allowable width below bottom splitter
			int maxBottomWidth = (int)Math.Round(bottomWidth * 1.20);
			int bottomCurLeft = bottomLeftX;
			int bottomCurRight = bottomRightX;
			int bottomCurY = bottomY;
			// follow the object downward from the bottom split line
			while (bottomCurY < mask.Height - 1)
			{
				int from = Math.Max(0, bottomCurLeft - margin);
				int to = Math.Min(mask.Width, bottomCurRight + margin + 1);
				if (FindLongestRun(mask, from, to, bottomCurY + 1, 1, maxBottomWidth,
					out runStart, out runEnd))
				{
					bottomCurLeft = runStart;
					bottomCurRight = runEnd;
					barrierLeft = bottomLeftX + Scale(bottomCurY - bottomY, leftSlope);
					barrierRight = bottomRightX + Scale(bottomCurY - bottomY, rightSlope);
					if (bottomCurRight < barrierLeft || bottomCurLeft > barrierRight)
					{
						if (mode == 2 || (mode == 1 && !topComplete))
						{
							return null;
						}
						bottomComplete = false;
						break;
					}
					bottomCurY++;
				}
				else
				{
					if (!IsMostlyForeground(mask, bottomCurLeft, bottomCurRight + 1, bottomCurY + 1))
					{
						break;
					}
					if (mode == 2 || (mode == 1 && !topComplete))
					{
						return null;
					}
					bottomComplete = false;
					break;
				}
			}
			// extend bottom line
			if (bottomCurRight - bottomCurLeft < bottomRightX - bottomLeftX)
			{
				int extension = (bottomRightX - bottomLeftX - (bottomCurRight - bottomCurLeft)) / 2;
				bottomCurLeft -= extension;
				bottomCurRight += extension;
			}
			// add bottom split line to path
			bottomPoints.Add(new Point(bottomRightX + outlineMargin, bottomY + 1));
			if (bottomY != bottomCurY)
			{
				bottomPoints.Add(new Point(bottomCurRight + outlineMargin, bottomCurY + 1));
				bottomPoints.Add(new Point(bottomCurLeft - outlineMargin, bottomCurY + 1));
			}
			bottomPoints.Add(new Point(bottomLeftX - outlineMargin, bottomY + 1));
			// calculate length of center line
			int dx = (bottomCurLeft + bottomCurRight) / 2 - (topCurLeft + topCurRight) / 2;
			int dy = bottomCurY - topCurY;
			int len2 = dx * dx + dy * dy;
			if ((len2 > (maxLength * maxLength)) ||
				(len2 < (minLength * minLength)))
			{
				return null;
			}
			// maximum width of a row of the object
			int maxAverageWidth = (int)Math.Ceiling(thickness * (1.0 +
				(2.0 * barrierRatio)));
			// last points where the borders were corrected
			int leftAnchorX = topLeftX;
			int leftAnchorY = topY;
			int rightAnchorX = topRightX;
			int rightAnchorY = topY;
			// control flags
			bool inLeftShadow = false;
			bool inRightShadow = false;
			List<Point> leftStarts = new List<Point>();
			List<Point> leftEnds = new List<Point>();
			List<Point> rightStarts = new List<Point>();
			List<Point> rightEnds = new List<Point>();
			// The expected borders are drawn from the last anchor toward the bottom split line
			// ends and updated whenever a row moves them.
			double leftRule = leftSlope;
			double rightRule = rightSlope;
			int lineCount = bottomY - topY + 1;
			// allowed deviation of the center for each row
			int[] tolerance = new int[lineCount];
			// A curvature below 0.01 counts as a straight object: the center may move by only one
			// pixel per row.
			if (curvature < 0.01)
			{
				for (int i = 0; i < lineCount; i++)
				{
					tolerance[i] = 1;
				}
			}
			else
			{
				// The center line is treated as an arc of radius length/curvature; the tolerance
				// is the height of the arc above its chord at each row, largest in the middle and
				// 0 at the ends, scaled by the slanted row length.
				double length = Math.Sqrt(len2);
				double radius = length / curvature;
				double halfLength = length / 2.0;
				double radius2 = radius * radius;
				double offset = Math.Sqrt(radius2 - halfLength * halfLength);
				int middle = lineCount / 2;
				double factor = Math.Sqrt(1.0 + middleSlope * middleSlope);
				for (int i = 0; i < lineCount; i++)
				{
					int d = Math.Abs(middle - i);
					tolerance[i] = (int)Math.Ceiling(
						(Math.Sqrt(radius2 - d * d) - offset) * factor);
				}
			}
			// minFilling is the share of rows that must hold the object; for example 100 rows and
			// 0.9 allow ceil(10) = 10 empty rows.
			int maxShadowLines = (int)Math.Ceiling(lineCount * (1.0 - minFilling));
			int shadowLines = 0;
			int skippedLines = 0;
			for (int row = topY; row <= bottomY; row++)
			{
				int expectedLeft = leftAnchorX + Scale(row - leftAnchorY, leftRule);
				int expectedRight = rightAnchorX + Scale(row - rightAnchorY, rightRule);
				int idealLeft = topLeftX + Scale(row - topY, leftSlope);
				int idealRight = topRightX + Scale(row - topY, rightSlope);
				int from = Math.Max(0, expectedLeft - margin);
				int to = Math.Min(mask.Width, expectedRight + margin + 1);
				if (FindNearestRun(mask, from, to, idealLeft, idealRight, row, 1,
					maxAverageWidth, out runStart, out runEnd))
				{
					skippedLines = 0;
					// After an empty stretch, a row that is too wide or out of place counts as
					// empty too, so the object cannot join onto nearby ink.
					if (inLeftShadow || inRightShadow)
					{
						int runWidth = runEnd - runStart + 1;
						int expectedWidth = expectedRight - expectedLeft + 1;
						if (runWidth - expectedWidth > 1 || runEnd < expectedLeft ||
							runStart > expectedRight)
						{
							shadowLines++;
							if (shadowLines > maxShadowLines)
							{
								return null;
							}
							continue;
						}
					}
					int runCenter = (runStart + runEnd) / 2;
					int idealCenter = (idealLeft + idealRight) / 2;
					// Center deviation is measured from the ideal border lines, not the updated
					// ones, so drift cannot add up from row to row.
					if (Math.Abs(runCenter - idealCenter) > tolerance[row - topY])
					{
						return null;
					}
					// Outline points are added only where a border changes, so straight stretches
					// add no points.
					if (Math.Abs(runStart - expectedLeft) > 0 ||
						Math.Abs(runEnd - expectedRight) > 0)
					{
						// borders have moved, update them
						leftAnchorX = runStart;
						leftAnchorY = row;
						rightAnchorX = runEnd;
						rightAnchorY = row;
						leftPoints.Add(new Point(runStart - outlineMargin, row));
						rightPoints.Add(new Point(runEnd + outlineMargin, row));
						leftRule = (bottomLeftX - leftAnchorX) /
							(double)(bottomY - leftAnchorY);
						rightRule = (bottomRightX - rightAnchorX) /
							(double)(bottomY - rightAnchorY);
					}
					if (inLeftShadow)
					{
						// save end of left bulge
						inLeftShadow = false;
						leftEnds.Add(new Point(runStart, row));
					}
					if (inRightShadow)
					{
						// save end of right bulge
						inRightShadow = false;
						rightEnds.Add(new Point(runEnd, row));
					}
				}
				else if (HasEmptySpan(mask, from, to, row,
					expectedRight - expectedLeft + 1))
				{
					// empty row inside the object
					shadowLines++;
					skippedLines = 0;
					if (shadowLines > maxShadowLines)
					{
						return null;
					}
					if (!inLeftShadow)
					{
						// bulge detected
						inLeftShadow = true;
						leftStarts.Add(new Point(expectedLeft, row));
					}
					if (!inRightShadow)
					{
						// bulge detected
						inRightShadow = true;
						rightStarts.Add(new Point(expectedRight, row));
					}
				}
				else
				{
					// text or noise
					bool skipped = false;
					// With extraIterations set, up to that many solid black rows in a row are
					// crossed; otherwise a wide empty region resets the borders to the ideal
					// lines.
					if (extraIterations > 0)
					{
						// skip wide black area
						if (IsMostlyForeground(mask, from, to, row))
						{
							if (skippedLines >= extraIterations)
								return null;
							skippedLines++;
							skipped = true;
						}
					}
					else
					{
						int wideFrom = Math.Max(0, idealLeft - margin);
						int wideTo = Math.Min(mask.Width, idealRight + margin + 1);
						int minEmpty = Math.Max(2, idealRight - idealLeft + 1);
						// recognize empty region
						if (HasEmptySpan(mask, wideFrom, wideTo, row, minEmpty))
						{
							leftAnchorX = idealLeft;
							leftAnchorY = row;
							rightAnchorX = idealRight;
							rightAnchorY = row;
							leftPoints.Add(new Point(idealLeft - outlineMargin, row));
							rightPoints.Add(new Point(idealRight + outlineMargin, row));
							leftRule = (bottomLeftX - leftAnchorX) / (double)(
								bottomY - leftAnchorY);
							rightRule = (bottomRightX - rightAnchorX) / (double)(
								bottomY - rightAnchorY);
							skippedLines = 0;
							skipped = true;
						}
					}
					if (!skipped)
					{
						return null;
					}
				}
			}
			// A bulge still open at the bottom split line leaves starts without ends, and the
			// object is rejected.
			if (leftStarts.Count != leftEnds.Count ||
				rightStarts.Count != rightEnds.Count)
			{
				return null;
			}
			List<Point> outline = new List<Point>();
			ContourShape shape;
			if (checkBulges)
			{
				// runs is reused for every TraceRuns call.
				List<int> runs = new List<int>();
				// keep only left bulges that are open to the outside
				for (int i = leftStarts.Count - 1; i >= 0; i--)
				{
					Point start = leftStarts[i];
					Point end = leftEnds[i];
					double slope = (end.X - start.X) / (double)
						(end.Y - start.Y);
					bool open = false;
					for (int row = start.Y; row <= end.Y; row++)
					{
						int column = start.X + Scale(row - start.Y, slope);
						mask.TraceRuns(column, row, BinaryMask.Direction.Right, margin + 1,
							0.0, runs);
						if (runs.Count == 0)
						{
							open = true;
							break;
						}
					}
					if (!open)
					{
						leftStarts.RemoveAt(i);
						leftEnds.RemoveAt(i);
					}
				}
				// keep only right bulges that are open to the outside
				for (int i = rightStarts.Count - 1; i >= 0; i--)
				{
					Point start = rightStarts[i];
					Point end = rightEnds[i];
					double slope = (end.X - start.X) / (double)
						(end.Y - start.Y);
					bool open = false;
					for (int row = start.Y; row <= end.Y; row++)
					{
						int column = start.X + Scale(row - start.Y, slope);
						mask.TraceRuns(column, row, BinaryMask.Direction.Left, margin + 1,
							0.0, runs);
						if (runs.Count == 0)
						{
							open = true;
							break;
						}
					}
					if (!open)
					{
						rightStarts.RemoveAt(i);
						rightEnds.RemoveAt(i);
					}
				}
				// Kept bulges cut the outline into one polygon above each bulge and one last
				// polygon down to the bottom line.
				if (leftStarts.Count > 0 ||
					rightStarts.Count > 0)
				{
					// split the outline into several polygons at the bulges
					int leftCount = leftStarts.Count;
					int rightCount = rightStarts.Count;
					int leftIndex = 0;
					int rightIndex = 0;
					int lastY = topY;
					outline.Clear();
					outline.AddRange(topPoints);
					List<Point> leftPart = new List<Point>();
					List<Point> rightPart = new List<Point>();
					// The main point array is empty here; the polygons are added one by one with
					// AddPolygon.
					shape = new ContourShape(new Point[0], topPoints.ToArray(),
						bottomPoints.ToArray(), topComplete, bottomComplete,
						1.0 - shadowLines / (double)lineCount,
						thickness, len2);
					while (leftIndex < leftCount || rightIndex < rightCount)
					{
						Point leftStart, leftEnd, rightStart, rightEnd;
						// A bulge on one side only is paired with an edge thickness pixels away on
						// the other side.
						if (leftIndex >= leftCount)
						{
							// only right bulges are left
							rightStart = rightStarts[rightIndex];
							rightEnd = rightEnds[rightIndex];
							leftStart = new Point(
								rightStart.X - thickness,
								rightStart.Y);
							leftEnd = new Point(
								rightEnd.X - thickness,
								rightEnd.Y);
							rightIndex++;
						}
						else if (rightIndex >= rightCount)
						{
							// only left bulges are left
							leftStart = leftStarts[leftIndex];
							leftEnd = leftEnds[leftIndex];
							rightStart = new Point(
								leftStart.X + thickness,
								leftStart.Y);
							rightEnd = new Point(
								leftEnd.X + thickness,
								leftEnd.Y);
							leftIndex++;
						}
						else
						{
							int leftTop = leftStarts[leftIndex].Y;
							int leftBottom = leftEnds[leftIndex].Y;
							int rightTop = rightStarts[rightIndex].Y;
							int rightBottom = rightEnds[rightIndex].Y;
							// Intervals on the two sides overlap when the later start is no lower
							// than the earlier end.
							if (Math.Max(leftTop, rightTop) <= Math.Min(leftBottom, rightBottom))
							{
								// bulges overlap
								leftStart = leftStarts[leftIndex];
								leftEnd = leftEnds[leftIndex];
								rightStart = rightStarts[rightIndex];
								rightEnd = rightEnds[rightIndex];
								rightIndex++;
								leftIndex++;
							}
							else if (leftTop > rightTop)
							{
								// right bulge comes first
								rightStart = rightStarts[rightIndex];
								rightEnd = rightEnds[rightIndex];
								leftStart = new Point(
									rightStart.X - thickness,
									rightStart.Y);
								leftEnd = new Point(
									rightEnd.X - thickness,
									rightEnd.Y);
								rightIndex++;
							}
							else
							{
								// left bulge comes first
								leftStart = leftStarts[leftIndex];
								leftEnd = leftEnds[leftIndex];
								rightStart = new Point(
									leftStart.X + thickness,
									leftStart.Y);
								rightEnd = new Point(
									leftEnd.X + thickness,
									leftEnd.Y);
								leftIndex++;
							}
						}
						leftPart.Clear();
						rightPart.Clear();
						for (int i = 0; i < leftPoints.Count; i++)
						{
							int pointY = leftPoints[i].Y;
							// Only the border points between the end of the last bulge and the
							// start of this one belong to this polygon.
							if (pointY > lastY && pointY < leftStart.Y)
							{
								leftPart.Add(leftPoints[i]);
							}
						}
						for (int i = 0; i < rightPoints.Count; i++)
						{
							int pointY = rightPoints[i].Y;
							if (pointY > lastY && pointY < rightStart.Y)
							{
								rightPart.Add(rightPoints[i]);
							}
						}
						outline.AddRange(rightPart);
						// The polygon is closed one row above the bulge, going right to left, and
						// the left points are added in reverse to keep one direction of travel.
						outline.Add(new Point(rightStart.X + outlineMargin, rightStart.Y - 1));
						outline.Add(new Point(leftStart.X - outlineMargin, leftStart.Y - 1));
						leftPart.Reverse();
						outline.AddRange(leftPart);

						shape.AddPolygon(outline.ToArray());

						outline.Clear();
						outline.Add(new Point(leftEnd.X - outlineMargin, leftEnd.Y));
						outline.Add(new Point(rightEnd.X + outlineMargin,
							rightEnd.Y));
						// The next polygon starts at the end row of the left side of the bulge.
						lastY = leftEnd.Y;
					}
					// last polygon reaches the bottom split line
					leftPart.Clear();
					rightPart.Clear();
					for (int i = 0; i < leftPoints.Count; i++)
					{
						int pointY = leftPoints[i].Y;
						if (pointY > lastY)
						{
							if (pointY < quad.BottomRight.Y)
							{
								leftPart.Add(leftPoints[i]);
							}
						}
					}
					for (int i = 0; i < rightPoints.Count; i++)
					{
						int pointY = rightPoints[i].Y;
						if (pointY > lastY)
						{
							if (pointY <
								quad.BottomRight.Y)
							{
								rightPart.Add(rightPoints[i]);
							}
						}
					}
					outline.AddRange(rightPart);
					outline.AddRange(bottomPoints);
					leftPart.Reverse();
					outline.AddRange(leftPart);

					shape.AddPolygon(outline.ToArray());

					return shape;
				}
			}
			// Without bulges there is a single polygon going clockwise: top, right side, bottom
			// (already right to left), then the left side reversed.
			outline.Clear();
			outline.AddRange(topPoints);
			outline.AddRange(rightPoints);
			outline.AddRange(bottomPoints);
			leftPoints.Reverse();
			outline.AddRange(leftPoints);

			shape = new ContourShape(outline.ToArray(), topPoints.ToArray(),
				bottomPoints.ToArray(), topComplete, bottomComplete,
				1.0 - shadowLines / (double)lineCount,
				thickness, len2);
			return shape;
		}
		/// <summary>
		/// Searches for a split line above or below the specified row.
		/// </summary>
		private void FindSplitLine(BinaryMask.Direction direction, BinaryMask mask, int left, int right,
			int top, double slope, int distance, int margin, int minRun, int maxRun, bool checkEmpty,
			out bool found, out bool tooFar, out bool tooClose, out int start, out int end, out int shift)
		{
			// Only vertical search directions are supported.
			if (direction != BinaryMask.Direction.Up && direction != BinaryMask.Direction.Down)
				throw new ArgumentException();
			int width = mask.Width;
			int height = mask.Height;
			int row;
			switch (direction)
			{
				case BinaryMask.Direction.Up:
					row = top - distance;
					// shift is signed: negative going up and positive going down.
					shift = -distance;
					break;
				case BinaryMask.Direction.Down:
					row = top + distance;
					shift = distance;
					break;
				default:
					throw new InvalidOperationException();
			}
			if (row < 0 || row >= height)
			{
				// split line is outside the image
				found = false;
				tooFar = false;
				tooClose = true;
				start = 0;
				end = 0;
				return;
			}
			// The expected run moves by slope times the row distance.
			int offset = Scale(shift, slope);
			int from = left + offset - margin;
			if (from < 0)
				from = 0;
			int to = right + offset + margin + 1;
			if (to > width)
				to = width;
			// After clamping, this is true when the shifted window lies fully outside the image.
			if (from >= width || to < 0)
			{
				found = false;
				tooFar = false;
				tooClose = true;
				start = 0;
				end = 0;
				return;
			}
			tooClose = false;
			int expectedStart = left + offset;
			int expectedEnd = right + offset;
			int runStart, runEnd;
			if (FindNearestRun(mask, from, to, expectedStart, expectedEnd, row, minRun, maxRun,
				out runStart, out runEnd))
			{
				found = true;
				tooFar = false;
				// Start and end are returned as offsets from left and right, not as image columns.
				start = runStart - left;
				end = runEnd - right;
				return;
			}
			// tooFar is only set when checkEmpty is on and the window holds at least maxRun
			// background pixels.
			if (checkEmpty && HasEmptySpan(mask, from, to, row, maxRun))
			{
				// the row is empty
				found = false;
				tooFar = true;
				// On an empty row, both ends report the expected offset.
				start = offset;
				end = offset;
				return;
			}
			found = false;
			tooFar = false;
			start = 0;
			end = 0;
		}
		private int Scale(int value, double factor)
		{
			// Math.Round uses banker's rounding, so 2.5 gives 2.
			return (int)Math.Round(value * factor);
		}
		/// <summary>
		/// Finds the longest run of foreground pixels in the specified row range.
		/// </summary>
		private bool FindLongestRun(BinaryMask mask, int from, int to, int row, int minRun, int maxRun,
			out int start, out int end)
		{
			int count;
			double tolerance = 0.25;
			mask.FindRuns(row, from, to - from, minRun, maxRun, tolerance, out count);
			int[] starts = mask.RunStarts;
			// The array named RunEnds is read as run lengths here, since start + length is used as
			// the end.
			int[] lengths = mask.RunEnds;
			start = -1;
			int bestLength = 0;
			// The search stops at the first run that crosses past 'to'.
			for (int i = 0; i < count && starts[i] + lengths[i] <= to; i++)
			{
				if (lengths[i] > bestLength)
				{
					start = starts[i];
					bestLength = lengths[i];
				}
			}
			if (start == -1)
			{
				start = 0;
				end = 0;
				return false;
			}
			end = start + bestLength - 1;
			return true;
		}
		/// <summary>
		/// Finds the run of foreground pixels which is nearest to the expected run.
		/// </summary>
		private bool FindNearestRun(BinaryMask mask, int from, int to, int expectedStart, int expectedEnd,
			int row, int minRun, int maxRun, out int start, out int end)
		{
			int count;
			double tolerance = 0.25;
			mask.FindRuns(row, from, to - from, minRun, maxRun, tolerance, out count);
			int[] starts = mask.RunStarts;
			int[] lengths = mask.RunEnds;
			start = -1;
			int bestLength = 0;
			int bestScore = -1;
			int expectedLength = expectedEnd - expectedStart + 1;
			for (int i = 0; i < count; i++)
			{
				int runEnd = starts[i] + lengths[i] - 1;
				// The score adds the distance of each end and the difference in length; on a tie
				// the earliest run wins.
				int score = Math.Abs(starts[i] - expectedStart) + Math.Abs(runEnd - expectedEnd) +
					Math.Abs(lengths[i] - expectedLength);
				if (bestScore == -1 || score < bestScore)
				{
					bestScore = score;
					start = starts[i];
					bestLength = lengths[i];
				}
			}
			if (start == -1)
			{
				start = 0;
				end = 0;
				return false;
			}
			end = start + bestLength - 1;
			return true;
		}
		/// <summary>
		/// Checks whether the row range contains at least the specified number of background pixels.
		/// </summary>
		private bool HasEmptySpan(BinaryMask mask, int from, int to, int row, int minEmpty)
		{
			int width = to - from;
			int foreground = mask.CountForeground(row, from, width);
			int empty = width - foreground;
			return empty >= minEmpty;
		}
		/// <summary>
		/// Checks whether at most a tenth of the row range is background.
		/// </summary>
		private bool IsMostlyForeground(BinaryMask mask, int from, int to, int row)
		{
			int width = to - from;
			int foreground = mask.CountForeground(row, from, width);
			// For example a range of 25 pixels allows floor(2.5) = 2 background pixels.
			int allowed = (int)Math.Floor(width / 10.0);
			return width - foreground <= allowed;
		}
	}
}
