/*
 * Reads RSS14 Stacked barcodes from rows of bar widths and joins the two halves into one result.
 * FindNextPair walks a PatternRow for a finder in forward or reversed orientation and reports a
 * whole row, a start fragment or nothing. After a miss it retries further along the row. Decode
 * sorts segments by edge count into left (23) and right (25) rows and reads three value groups
 * from each. It decodes text when both halves are present and otherwise returns a partial result.
 * MergeStackedPairs later pairs those partials and joins them through MergePair.
 */
using System;
using System.Collections.Generic;

using Vintasoft.Barcode.BarcodeInfo;
using Vintasoft.Barcode;

namespace App.Strings
{
	/// <summary>
	/// Reader of "RSS14Stacked" barcodes.
	/// </summary>
	internal class Rss14StackedDecoder : Rss14Reader
	{
		#region Constants

		private const int LeftRowLength = 23;
		private const int RightRowLength = 25;

		#endregion



		#region Constructors
		
		internal Rss14StackedDecoder()
			: base(BarcodeType.RSS14Stacked)
		{
		}
		
		#endregion




		internal ScanLineKind FindNextPair(PatternRow row,
			ref int start,
			ref int end, bool searchForward, bool searchBackward)
		{
			// Ranges shorter than the base decoder's lo() value are rejected before any search,
			// which also ends the retry recursion as start nears end.
			if (end - start < ((BarcodeDecoder)this).lo())
				return ScanLineKind.NotFound;

			int savedEnd = end;
			int savedStart = start;

			if (searchForward)
			{
				// The hit is shifted back by 9 so that start lands on the element before the
				// candidate. With start 0 and a hit at 9, start stays 0 and forwardEnd is 9 + 5 +
				// 8 + 1 = 23, the left row's edge count.
				int forwardIndex = CheckDigits.bbn(row.Widths,
					start + 1 + 8, end);

				start = forwardIndex - 1 - 8;

				if (forwardIndex > 0)
				{
					int forwardEnd;
					int[] forwardFinder;
					int[] forwardData;

					// A candidate counts only at the row's start or after an edge value greater
					// than 3.
					if (start == 0 || row.Edges[start - 1] > 3)
					{
						forwardEnd = forwardIndex + 5 + 8 + 1;
						forwardFinder = CheckDigits.bbh(start + 1 + 8,
							row, 5, 15, 9);

						// The five finder widths are folded to a number and looked up in the
						// forward table; the backward branch uses ReverseFinderPatternIndex
						// instead.
						if (forwardFinder != null
							&& FinderPatternIndex.ContainsKey(GeometryHelper.DigitsToNumber(0, 5, forwardFinder)))
						{
							if (forwardEnd <= end + 1)
							{
								end = forwardEnd;

								// A whole row needs its end at or past the caller's end, or at an
								// edge above 3, plus equal edge values at both ends. Otherwise the
								// code falls through to try a fragment.
								if (end >= savedEnd || row.Edges[end] > 3)
								{
									if (row.Edges[start] == row.Edges[end - 1])
									{
										//This is most probably top layer of RSS14Stacked barcode. 
										return ScanLineKind.Line;
									}
								}
							}

							
							forwardData = CheckDigits.bbh(start + 1,
								row, 8, 16, 8);

							if (forwardData != null)
							{
								end = forwardIndex + 5;
								return ScanLineKind.StartFragment;
							}

						}
					}

					// After a miss the search restarts two elements past the candidate's start,
					// with the caller's end restored, forward only, so each retry begins beyond
					// the last one.
					start += 2;
					end = savedEnd;
					ScanLineKind forwardResult = FindNextPair(row, ref start, ref end, true, false);

					if (forwardResult != ScanLineKind.NotFound)
						return forwardResult;
				}
			}

			if (searchBackward)
			{
				start = savedStart;
				end = savedEnd;

				// Offsets are one element larger than in the forward case. With start 0 and a hit
				// at 10, backwardEnd is 10 + 5 + 8 + 2 = 25, the right row's edge count.
				int backwardIndex = CheckDigits.bbo(row.Widths, start + 2 + 8, end);
				start = backwardIndex - 2 - 8;

				if (backwardIndex > 0)
				{
					int backwardEnd;
					int[] backwardFinder;
					int[] backwardData;

					if (start == 0 || row.Edges[start - 1] > 3)
					{
						backwardEnd = backwardIndex + 5 + 8 + 2;
						backwardFinder = CheckDigits.bbh(start + 2 + 8,
							row, 5, 15, 9);

						if (backwardFinder != null
							&& ReverseFinderPatternIndex.ContainsKey(GeometryHelper.DigitsToNumber(0, 5, backwardFinder)))
						{
							if (backwardEnd <= end + 1)
							{
								end = backwardEnd;

								if (end >= savedEnd || row.Edges[end] > 3)
								{
									if (row.Edges[start] == row.Edges[end - 1])
									{
										//This is most probably top layer of RSS14Stacked barcode. 
										return ScanLineKind.Line;
									}
								}
							}


							backwardData = CheckDigits.bbh(start + 2,
								row, 8, 15, 8);

							if (backwardData != null)
							{
								end = backwardIndex + 5;
								return ScanLineKind.StartFragment;
							}

						}
					}

					start += 2;
					end = savedEnd;
					ScanLineKind backwardResult = FindNextPair(row, ref start, ref end, false, true);

				    return backwardResult != ScanLineKind.NotFound ? backwardResult : ScanLineKind.NotFound;
				}
			}

			return ScanLineKind.NotFound;
		}


		internal override ScanLineKind FindNextPair(PatternRow element,
			ref int startPos, ref int endPos)
		{
			return FindNextPair(element, ref startPos, ref endPos, true, true);
		}


		/// <summary>
		/// Reads at positions 1, 9 and 14 for the left part and at 2, 10 and 15 for the right, with
		/// the group shapes in mirrored order. Any other part value leaves all three entries null,
		/// which Decode treats as a failed read.
		/// </summary>
		int[][] ReadPartValues(Rss14Part part, List<PatternRow> rows)
		{
			var values = new int[3][];

			int position;
			switch (part)
			{
				case Rss14Part.RSS14LeftPart:

					position = 1;

					values[0] = CheckDigits.bbh(rows, position, true,
						8, 16, 8);
					position += 8;

					values[1] = CheckDigits.bbh(rows, position, true,
						5, 15, 9);
					position += 5;

					values[2] = CheckDigits.bbh(rows, position, true,
						8, 15, 8);

					break;
				case Rss14Part.RSS14RightPart:
					position = 2;

					values[0] = CheckDigits.bbh(rows, position, true,
						8, 15, 8);
					position += 8;

					values[1] = CheckDigits.bbh(rows, position, true,
						5, 15, 9);
					position += 5;

					values[2] = CheckDigits.bbh(rows, position, true,
						8, 16, 8);
					break;
			}

			return values;
		}
		
		

		internal override IBarcodeInfo Decode (ScanContext args, Region region)
		{
			RSSInfo info = new RSSInfo(BarcodeType.RSS14Stacked);

			info.agd (region);
			info.me (args.Direction);
			info.agm (args.Segments.Count);

			if (((BarcodeDecoder)this).lx().CollectTestInformation)
			{
				info.agk(new DecoderContext());
				info.agk().SetDecoderState(args.Range);
			}

			// Set before any branch, so partial results carry it too and MergePair can call za on
			// this decoder later.
			info.RowBuilder = this;

			List<PatternRow> leftRows = new List<PatternRow>();
		    List<PatternRow> rightRows = new List<PatternRow>();

		    foreach (PatternRow element in args.Segments)
		    {
		        switch (element.Edges.Length)
		        {
		            case 23:
		                leftRows.Add(element);
		                break;
		            case 25:
		                rightRows.Add(element);
		                break;
		        }
		    }

		    if (leftRows.Count > 0 && rightRows.Count > 0)
			{

				int[][] leftValues = this.ReadPartValues(Rss14Part.RSS14LeftPart, leftRows);
				int[][] rightValues = this.ReadPartValues (Rss14Part.RSS14RightPart, rightRows);

				// One unread group fails the whole decode instead of falling back to a partial
				// result.
				if (leftValues[0] == null || leftValues[1] == null || leftValues[2] == null ||
					rightValues[0] == null || rightValues[1] == null || rightValues[2] == null)
					return null;

				bool confident;
				string text = za (leftValues[0], leftValues[1], leftValues[2],
					rightValues[0], rightValues[1], rightValues[2], out confident);

				if (text == null)
					return null;

				this.za (ref text);
				info.agd(CheckDigits.bbh(region.kv(), 
					region.kw(), region.kx(), region.ky()));

				info.Confidence = 100.0;

				info.SetLinkageFlag (confident);
				info.agd (text);

				// Child results for each half are built only when both sides keep at least one
				// segment context. The combined result is returned with confidence 100 either way.
				List<ScanSegment> leftSegments = new List<ScanSegment>();

				foreach (PatternRow element in leftRows)
				{
					if (element.Context != null)
						leftSegments.Add(element.Context);
				}

				List<ScanSegment> rightSegments = new List<ScanSegment>();

				foreach (PatternRow element in rightRows)
				{
					if (element.Context != null)
						rightSegments.Add(element.Context);
				}

				if (leftSegments.Count > 0 && rightSegments.Count > 0)
				{
					Region leftRegion = ((BarcodeDecoder)this).lx().ehe(leftSegments);
					Region rightRegion = ((BarcodeDecoder)this).lx().ehe (rightSegments);

					if (leftRegion != null && rightRegion != null)
					{
						RSSInfo leftInfo = new RSSInfo(BarcodeType.RSS14Stacked);

						leftInfo.Confidence = 101.0;
						leftInfo.agd (leftRegion);
						leftInfo.me (args.Direction);
						leftInfo.agm (leftSegments.Count);
						leftInfo.Part = Rss14Part.RSS14LeftPart;
						leftInfo.SegmentRows = leftValues;

						if (((BarcodeDecoder)this).lx().CollectTestInformation)
						{
							leftInfo.agk(new DecoderContext());
							leftInfo.agk().SetDecoderState(args.Range);
						}

						RSSInfo rightInfo = new RSSInfo(BarcodeType.RSS14Stacked);
						rightInfo.Confidence = 101.0;
						rightInfo.agd (rightRegion);
						rightInfo.me (args.Direction);
						rightInfo.agm (rightSegments.Count);
						rightInfo.Part = Rss14Part.RSS14RightPart;
						rightInfo.SegmentRows = rightValues;

						if (((BarcodeDecoder)this).lx().CollectTestInformation)
						{
							rightInfo.agk(new DecoderContext());
							rightInfo.agk().SetDecoderState(args.Range);
						}

						info.agd (new IBarcodeInfo[2]{leftInfo, rightInfo});
					}
				}

				return info;
			}

		    // Reached only when the right side has no rows. The left half is returned with empty
		    // text and confidence 90, so MergeStackedPairs can pair it later.
		    if (leftRows.Count > 0)
			{
                info.Part = Rss14Part.RSS14LeftPart;
                info.SegmentRows = this.ReadPartValues(Rss14Part.RSS14LeftPart, leftRows);
                info.agd("");

                if (info.SegmentRows[0] == null || info.SegmentRows[1] == null || info.SegmentRows[2] == null)
					return null;
				info.Confidence = 90.0;
				return info;
			}

			if (rightRows.Count > 0)
			{
                info.Part = Rss14Part.RSS14RightPart;
                info.SegmentRows = this.ReadPartValues(Rss14Part.RSS14RightPart, rightRows);
                info.agd(""); 
                
                if (info.SegmentRows[0] == null || info.SegmentRows[1] == null || info.SegmentRows[2] == null)
					return null;
				info.Confidence = 90.0;
				return info;
			}

			return null;
		}

		/// <summary>
		/// top supplies the first three value groups, the direction, the threshold, the RowBuilder
		/// and the first two region points. bottom supplies the last three groups and the other two
		/// points, so top must be the left part. Returns null when za cannot decode the six groups.
		/// </summary>
		internal static RSSInfo MergePair (RSSInfo top, RSSInfo bottom)
		{
			RSSInfo merged = new RSSInfo(BarcodeType.RSS14Stacked);
			merged.RowBuilder = top.RowBuilder;

			merged.me (top.Direction);

			merged.agd(CheckDigits.bbh(
				top.Region.kv(), top.Region.kw(),
				bottom.Region.kx(), bottom.Region.ky()));
			merged.agm(top.agl() + bottom.agl());
			merged.agf(top.Threshold);

			bool confident;
			string text = za(
				top.SegmentRows[0], top.SegmentRows[1], top.SegmentRows[2], 
				bottom.SegmentRows[0], bottom.SegmentRows[1], bottom.SegmentRows[2], out confident);

			if (text == null)
				return null;

			merged.RowBuilder.za(ref text);
			merged.Confidence = 100.0;

			merged.SetLinkageFlag (confident);
			merged.agd (text);
			merged.agd(new IBarcodeInfo[2] { top, bottom });

			return merged;
		}

		internal static List<IBarcodeInfo> MergeStackedPairs(List<IBarcodeInfo> infos)
		{
			List<IBarcodeInfo> leftParts = new List<IBarcodeInfo>();
			List<IBarcodeInfo> rightParts = new List<IBarcodeInfo>();

			List<IBarcodeInfo> result = new List<IBarcodeInfo>();

			// The foreach casts each element to RSSInfo, so any other IBarcodeInfo type throws
			// InvalidCastException. Parts with any other Part value are dropped.
			foreach (RSSInfo info in infos)
			{
				switch (info.Part)
				{
					case Rss14Part.Completed:
						result.Add(info);
						break;
					case Rss14Part.RSS14LeftPart:
						leftParts.Add(info);
						break;
					case Rss14Part.RSS14RightPart:
						rightParts.Add(info);
						break;
				}

			}

			if (leftParts.Count > 0 && rightParts.Count > 0)
			{
				for (int i = 0; i < leftParts.Count; i++)
				{
					IBarcodeInfo leftPart = leftParts[i];

					for (int j = 0; j < rightParts.Count; j++)
					{
						IBarcodeInfo rightPart = rightParts[j];

						// A right part matches when it has the same direction and the distance
						// between the two lf() values is below the sum of the left region's ld()
						// and lf().
						if (leftPart.Direction == rightPart.Direction
							&& GeometryHelper.Distance (leftPart.Region.lf(), rightPart.Region.lf())
							< leftPart.Region.ld() + leftPart.Region.lf())
						{
							// Both parts leave their lists before merging, so a pair whose merge
							// returns null is dropped from the result. Stepping i back keeps the
							// next left part at the current index.
							leftParts.RemoveAt(i);
							rightParts.RemoveAt(j);
							i--;
							j--;

							RSSInfo merged = MergePair
								 ((RSSInfo)leftPart, (RSSInfo)rightPart);

							if (merged == null)
								break ;

		                    result.Add(merged);
							break;
						}
					}

				}
			}

			return result;
		}
	}
}
