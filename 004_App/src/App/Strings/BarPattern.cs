/*
 * Estimates module counts and module sizes along two sides of a bar pattern in an image. Create
 * calls MeasureSide once per side. MeasureSide steps a start point along one direction and, at
 * each newly reached pixel, calls CountRuns to record run lengths along a second direction. Those
 * runs feed histograms, whose peaks give a module size, and the side length divided by that size
 * gives a module count. Create stores both counts, both sizes and the summed extra modules in a
 * BarPattern, and attaches the normalized width arrays only when is_pdf is true.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace App.Strings
{
	internal class BarPattern
	{
		/// <summary>
		/// Cumulative normalized run positions of the first side; set by Create only when is_pdf is
		/// true, otherwise null.
		/// </summary>
		private float[] primaryWidths;
		private float[] secondaryWidths;
		/// <summary>
		/// Holds the first side's module count, not a coordinate, when built by Create.
		/// </summary>
		private int firstIndex;
		private int secondIndex;
		private double firstScore;
		private double secondScore;
		private int length;

		/// <summary>
		/// Initializes a new instance of the <see cref="BarPattern"/> class.
		/// </summary>
		/// <param name="startX">The start x.</param>
		/// <param name="startY">The start y.</param>
		/// <param name="moduleSize">Size of the module.</param>
		internal BarPattern(int startX, int startY, double moduleSize, double moduleSize2, int finderSize)
		{
			// Create passes the module counts as startX/startY and the sum of both sides' extra
			// modules as finderSize.
			firstScore = moduleSize;
			secondScore = moduleSize2;
			firstIndex = startX;
			secondIndex = startY;
			length = finderSize;
		}

		internal float[] PrimaryWidths
		{
			get { return this.primaryWidths; }
			set { this.primaryWidths = value; }
		}

		internal float[] SecondaryWidths
		{
			get { return this.secondaryWidths; }
			set { this.secondaryWidths = value; }
		}

		internal int FirstIndex
		{
			get { return this.firstIndex; }
			set { this.firstIndex = value; }
		}

		internal int SecondIndex
		{
			get { return this.secondIndex; }
			set { this.secondIndex = value; }
		}

		internal double FirstScore
		{
			get { return this.firstScore; }
		}

		internal double SecondScore
		{
			get { return this.secondScore; }
		}

		internal int Length
		{
			get { return this.length; }
		}

	    internal static BarPattern Create(Cursor image, Point firstCorner, Point stepTarget, Point secondCorner, Point scanTarget,
								double firstSteps, double secondSteps, int minRunCount, int histogramSize, int maxRuns,
								bool is_pdf, bool use_rotation, bool hasBottom)
		{
			int firstModules, secondModules, firstExtra, secondExtra;
			float[] firstWidths;
			float[] secondWidths;
			double firstModuleSize, secondModuleSize;

			// The return value is ignored, so a side whose histograms stay empty yields module 0,
			// size 0, no extra modules and null widths. Both calls take scan and step directions
			// from the same scanTarget and stepTarget, and is_pdf arrives as foundBottom.
			MeasureSide(image, firstCorner, scanTarget, firstCorner, stepTarget, firstSteps,
				out firstModules, out firstModuleSize, minRunCount, histogramSize, maxRuns,
				out firstExtra, is_pdf, out firstWidths, use_rotation);
			MeasureSide(image, secondCorner, scanTarget, secondCorner, stepTarget, secondSteps,
				out secondModules, out secondModuleSize, minRunCount, histogramSize, maxRuns,
				out secondExtra, is_pdf, out secondWidths, hasBottom);
			BarPattern block = new BarPattern(firstModules, secondModules, firstModuleSize, secondModuleSize, firstExtra + secondExtra);
			if (is_pdf)
			{
				block.PrimaryWidths = firstWidths;
				block.SecondaryWidths = secondWidths;
			}
			return block;
		}

		/// <summary>
		/// Counts the module.
		/// </summary>
		/// <param name="image">The image.</param>
		/// <param name="startX">The start x.</param>
		/// <param name="startY">The start y.</param>
		/// <param name="stepX">The step X.</param>
		/// <param name="stepY">The step Y.</param>
		/// <param name="maxModules">The max modules.</param>
		/// <param name="size">The size.</param>
		/// <returns></returns>
		static private int[] CountRuns(Cursor image, int startX, int startY, double stepX, double stepY,
											double maxModules, int size)
		{
			// Samples whose pz result is true,true,false,false,false,true,true,false give [4,2,0].
			// Leading true samples keep cnt at 0, and each later change of result stores cnt and
			// restarts it.
			List<int> moduleCount = new List<int>(size);
			double iteration = 0;
			int cnt = -1;
			double x = (double)startX;
			double y = (double)startY;
			bool firstModuleIsBlack = true;
			bool isBlack = true;
			bool lastBlack = true;

			// maxModules is a sample count; MeasureSide passes the pixel length of the scan side.
			while (iteration < maxModules)
			{
				lastBlack = isBlack;
				if (!image.qf((int)x, (int)y)) break;
				isBlack = image.pz((int)x, (int)y);
				x += stepX;
				y += stepY;
				iteration++;
				cnt++;
				if (firstModuleIsBlack)
				{
					if (isBlack)
						cnt = 0;
					else
						firstModuleIsBlack = false;
				}
				else
				{
					if (isBlack != lastBlack)
					{
						moduleCount.Add(cnt);
						cnt = 0;
					}

				}
			}

			// A sequence that ends on a false result also stores the run still open, which may be
			// 0 if a change was just recorded. If qf stops the loop, isBlack keeps the last
			// sampled value.
			if (!isBlack)
				moduleCount.Add(cnt);
			
			return moduleCount.ToArray();

		}

		/// <summary>
		/// Measures one side of the pattern.
		/// </summary>
		/// <param name="image">The image.</param>
		/// <param name="tleft">The start point of each scan line.</param>
		/// <param name="botleft">The point that gives the scan direction.</param>
		/// <param name="tright">The start point of the stepping.</param>
		/// <param name="botright">The point that gives the stepping direction.</param>
		/// <param name="movesize">The number of steps.</param>
		/// <param name="module">The module count.</param>
		/// <param name="moduleSize">Size of the module.</param>
		/// <param name="minRunCount">The run count a scan line must exceed.</param>
		/// <param name="histogramSize">The size of the run histograms.</param>
		/// <param name="maxRuns">The capacity of a scan line's run list.</param>
		/// <param name="extraModules">The extra modules.</param>
		/// <param name="foundBottom">if set to <c>true</c> [found bottom].</param>
		/// <param name="moduleSizeList">The module size list.</param>
		/// <param name="useRotation">if set to <c>true</c> [use rotation].</param>
		/// <returns></returns>
		static private bool MeasureSide(Cursor image, Point tleft, Point botleft, Point tright, Point botright,
						double movesize, out int module, out double moduleSize, int minRunCount, int histogramSize,
						int maxRuns, out int extraModules, bool foundBottom, out float[] moduleSizeList, bool useRotation)
		{
			// find sizes of left pattern and right pattern
			moduleSizeList = null;
			extraModules = 0;

			double startXl = (double)tleft.X;
			double startYl = (double)tleft.Y;
			double angl, anglb;
			GeometryHelper.DirectionVector(tleft, botleft, out angl, out anglb);
			double stepXl = angl, stepYl = anglb;

			double angr, angrb;
			GeometryHelper.DirectionVector(tright, botright, out angr, out angrb);
			double stepXr = angr, stepYr = angrb;

			// Each entry is the run list of one scan line, one per stepping position.
			List<int[]> modlst = new List<int[]>(GeometryHelper.RoundToInt(movesize));
			int x = -1, y = -1;
			int oldx = -1, oldy = -1;
			int iiter = 0;
			double tldist = GeometryHelper.Distance(tleft, botleft);
			for (iiter = 0; iiter < movesize; iiter++)
			{
				oldx = x;
				oldy = y;
				x = GeometryHelper.RoundToInt(startXl);
				y = GeometryHelper.RoundToInt(startYl);
				if (!image.qf(x, y))
					break;

				// Only a repeat of the immediately previous rounded point is skipped, so small
				// step sizes do not add the same scan line twice in a row.
				if (oldx != x || oldy != y)
					modlst.Add(CountRuns(image, x, y, stepXl, stepYl, tldist, maxRuns));
				startXl += stepXr;
				startYl += stepYr;
			}

			int totalSizes = 0;
			int divalueSizes = 0;
			Histogram cqueAlign = new Histogram(histogramSize);
			Histogram cqueAlignAfterLeft = new Histogram(histogramSize);
			Histogram sizeCount = new Histogram(maxRuns);

			foreach (int[] siz in modlst)
			{
				// Only scan lines with more than minRunCount runs count. Runs of length 1 are
				// dropped, runs below histogramSize go to a histogram by even or odd position, and
				// longer runs are only summed.
				if (siz.Length > minRunCount)
				{
					if (foundBottom)
						sizeCount.Add(siz.Length);
					for (int i = 0; i < siz.Length; i++)
					{
						if (siz[i] > 1)
						{
							if (siz[i] < histogramSize)
							{
								if (GeometryHelper.IsEven(i))
									cqueAlignAfterLeft.Add(siz[i]);
								else
									cqueAlign.Add(siz[i]);
							}
							else
							{
								totalSizes += siz[i];
								divalueSizes++;
							}
						}

					}
				}
			}

			moduleSize = 0;
			module = 0;
			// Both position classes need data. Otherwise the method returns false and leaves
			// module and moduleSize at 0.
			if (cqueAlignAfterLeft.NonZeroBins() > 0 && cqueAlign.NonZeroBins() > 0)
			{
				int weight = cqueAlignAfterLeft.IsSparse();
				int weight1 = cqueAlign.IsSparse();
				int maxModuleSize = weight, maxModuleSize1 = weight1;

				// Pulls the peak one below histogramSize so the averaging window stays near the
				// histogram range. For example, with histogramSize 20 and a peak of 20, Mean uses
				// 18 to 20.
				if (weight >= histogramSize)
					maxModuleSize--;
				if (weight1 >= histogramSize)
					maxModuleSize1--;

				moduleSize = (cqueAlignAfterLeft.Mean(maxModuleSize - 1, maxModuleSize + 1) + cqueAlign.Mean(maxModuleSize1 - 1, maxModuleSize1 + 1)) / 2.0;
				// For example, a side 100 pixels long with moduleSize 4 gives module 25.
				module = GeometryHelper.RoundToInt((tldist / moduleSize));

				if (foundBottom && modlst.Count > 2)
				{
					// When more than half the scan lines agree, per sizeCount, the module count
					// comes from the run counts rather than from length divided by size.
					if (sizeCount.ModeCount() > modlst.Count / 2)
						module = sizeCount.IsSparse();

					List<float[]> arrayList = new List<float[]>();
					// Uses only the middle half of the scan lines; with 10 lines, indices 2 to 7.
					for (int i = modlst.Count / 4; i < modlst.Count - modlst.Count / 4; i++)
					{
						int[] modlstElement = modlst[i];
						if (modlstElement.Length == module)
						{
							if (useRotation)
								//reverse the mod array
								Array.Reverse(modlstElement);

							moduleSizeList = new float[module];
							int sumSize = 0;
							for (int j = 0; j < module; j++)
							{
								sumSize += modlstElement[j];
							}
							// Runs [2,4,2] give steps 8/3 and cumulative positions [0.75, 2.25,
							// 3.0]; the last entry always comes out near module.
							float steps = (float)sumSize / module;
							moduleSizeList[0] = modlstElement[0] / steps;
							for (int j = 1; j < module; j++)
							{
								moduleSizeList[j] = moduleSizeList[j - 1] + modlstElement[j] / steps;
							}

							arrayList.Add(moduleSizeList);
						}
					}

					// If no middle line had exactly module runs, moduleSizeList stays null.
					if (arrayList.Count > 0)
					{
						moduleSizeList = new float[module];
						foreach (float[] size2 in arrayList)
						{
							for (int j = 0; j < module; j++)
							{
								moduleSizeList[j] += size2[j];
							}
						}
						for (int j = 0; j < module; j++)
						{
							// Averages over matching lines, then divides by position. The single
							// list [0.75, 2.25, 3.0] becomes [0.75, 1.125, 1.0].
							moduleSizeList[j] = moduleSizeList[j] / arrayList.Count / (j + 1);
						}
					}

				}

				// Counts runs from twice the IsSparse value up to MaxIndex and converts them to
				// extra modules using the midpoint of that range over moduleSize; the odd-position
				// histogram repeats this below.
				if (cqueAlignAfterLeft.MaxIndex() > cqueAlignAfterLeft.IsSparse() * 2)
				{
					int alignCount = 0;
					for (int j = cqueAlignAfterLeft.IsSparse() * 2; j <= cqueAlignAfterLeft.MaxIndex(); j++)
					{
						alignCount += cqueAlignAfterLeft.GetCount(j);
					}
					extraModules += GeometryHelper.RoundToInt((alignCount / modlst.Count) * (((cqueAlignAfterLeft.IsSparse() + cqueAlignAfterLeft.MaxIndex()) / 2.0) / moduleSize));
				}
				if (cqueAlign.MaxIndex() > cqueAlign.IsSparse() * 2)
				{
					int alignCount = 0;
					for (int j = cqueAlign.IsSparse() * 2; j <= cqueAlign.MaxIndex(); j++)
					{
						alignCount += cqueAlign.GetCount(j);
					}
					extraModules += GeometryHelper.RoundToInt((alignCount / modlst.Count) * (((cqueAlign.IsSparse() + cqueAlign.MaxIndex()) / 2.0) / moduleSize));
				}
				// Runs too long for the histograms add extra modules only when there are at least
				// as many of them as scan lines.
				if (divalueSizes >= modlst.Count)
					extraModules += GeometryHelper.RoundToInt((totalSizes / modlst.Count) / moduleSize);
				return true;
			}
			else
				return false;
		}
	}
}
