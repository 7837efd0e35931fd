/*
 * Supporting types for a barcode scanner that works on integer run-length rows. PatternRow holds
 * widths, edge values and a weight, and can be averaged, compared over an index range, merged and
 * reversed. Histogram and SparseHistogram count integer values and search for modes, peaks,
 * valleys and minima. Histogram.Split sends even-position values to one histogram and odd-position
 * values to another, and TrackerPair reads back the same way by parity from two SegmentTrackers.
 * ScanTask and ScanStepRunner are ScanStep units whose Execute drives the reader's scanning,
 * RSSInfo reports RSS row and segment counts and formats decoded digits, and
 * InternalErrorException builds a diagnostic report.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Text;
using System.Windows.Forms;
using System.Reflection;
using Vintasoft.Barcode.BarcodeInfo;
using Vintasoft.Barcode;

namespace App.Strings {
	/// <summary>
	/// Holds one row of run widths, optional edge values at the same indices, and a weight that
	/// MergeEquivalent raises once for each equal row folded into it.
	/// </summary>
	internal class PatternRow {
	
		internal int[] Edges;
		internal int[] Widths;
		internal bool IsClosed;
		internal bool IsMarked;
		internal int Weight;
		internal ScanSegment Context;
		/// <summary>
		/// Number of entries treated as this row's data. It comes from the constructor argument,
		/// the edges length, or the widths length, and CloneReversed copies only this many widths.
		/// </summary>
		private int dataLength;
		
		/// <summary>
		/// Leaves Edges null, so ComputeSpan returns 0 and ReverseInPlace reverses only Widths. The
		/// length is passed separately and need not equal widths.Length.
		/// </summary>
		internal PatternRow(int[] widths, int weight, int length) {
			Widths = widths;
			Weight = weight;
			dataLength = length;
		}

		/// <summary>
		/// Edges may be null, in which case the data length falls back to the widths length.
		/// </summary>
		internal PatternRow(int[] widths, int[] edges, int weight) {
			Widths = widths;
			Edges = edges;
			Weight = weight;
			dataLength = edges != null?edges.Length:widths.Length;
		}
		
		/// <summary>
		/// Deep-copies both arrays using source.Edges.Length for each, so the source must have
		/// Edges and must have Widths at least that long. IsClosed, IsMarked and Context are not
		/// copied.
		/// </summary>
		internal PatternRow(PatternRow source) {
			int length = source.Edges.Length;
			dataLength = length;
			Widths = new int[length];
			Array.Copy(source.Widths, Widths, length);
			Edges = new int[length];
			Array.Copy(source.Edges, Edges, length);
			Weight = source.Weight;
		}
		
		public int DataLength {
			get {
				return dataLength;
			}
		}

		/// <summary>
		/// Returns GeometryHelper.MaxInRange over the whole Edges array, or 0 when the row has no
		/// edges.
		/// </summary>
		internal int ComputeSpan() {
			if(Edges != null) {
				return GeometryHelper.MaxInRange(Edges, 0, Edges.Length - 1);
			}
			return 0;
		}
		
		/// <summary>
		/// Every row must have non-null Edges and at least the first row's length, and an empty
		/// list throws at rows[0]. Widths are left as sums while edges are divided by the count.
		/// For example, two rows with widths 2 and 3 give width 5, and edges 3 and 4 give
		/// RoundToInt(3.5).
		/// </summary>
		internal static PatternRow Average(List<PatternRow> rows) {
			int length = rows[0].Widths.Length;
			int[] widths = new int[length];
			int[] edges = new int[length];
			int row, index;
			for(row = 0; row < rows.Count; row++) {
				for(index = 0; index < length; index++) {
					widths[index] += rows[row].Widths[index];
					edges[index] += rows[row].Edges[index];
				}
			}
			double count = rows.Count;
			for(int i = 0; i < length; i++) {
				edges[i] = GeometryHelper.RoundToInt(edges[i] / count);
			}
			return new PatternRow(widths, edges, 1);
		}
		
		/// <summary>
		/// Compares only edges, never widths. It fails when the edge arrays differ in length or end
		/// is past them, and otherwise needs every edge from start to end inclusive to be equal.
		/// </summary>
		internal static bool MatchesRange(PatternRow first, PatternRow second, int start, int end) {
			if(first.Edges.Length != second.Edges.Length || end >= first.Edges.Length) {
				return false;
			}
			int[] firstEdges = first.Edges;
			int[] secondEdges = second.Edges;
			for(int i = start; i <= end; i++) {
				if(firstEdges[i] != secondEdges[i]) {
					return false;
				}
			}
			return true;
		}
		
		/// <summary>
		/// Scans from the back, so when several rows match, the latest one is returned.
		/// </summary>
		internal static int IndexOfLastMatch(List<PatternRow> rows, PatternRow row, int start, int end) {
			for(int i = rows.Count - 1; i >= 0; i--) {
				if(MatchesRange(rows[i], row, start, end)) {
					return i;
				}
			}
			return -1;
		}
		
		/// <summary>
		/// Rows must be non-empty. Each row either matches a row already kept, which gains one
		/// weight, or is appended in order. For A, B, A' where A' matches A over the range, the
		/// result is [A, B] and A's weight is 2. With sumWidths, the positive widths of the folded
		/// row are added into the kept row, which is the same object as in the input list.
		/// </summary>
		internal static List<PatternRow> MergeEquivalent(List<PatternRow> rows, int start, int end, bool sumWidths) {
			List<PatternRow> result = new List<PatternRow>();
			result.Add(rows[0]);
			for(int i = 1; i < rows.Count; i++) {
				int match = IndexOfLastMatch(result, rows[i], start, end);
				if(match == -1) {
					result.Add(rows[i]);
				} else {
					result[match].Weight++;
					if(sumWidths) {
						int length = result[match].Widths.Length;
						int[] source = rows[i].Widths;
						int[] target = result[match].Widths;
						for(int j = 0; j < length; j++) {
							if(source[j] > 0) {
								target[j] += source[j];
							}
						}
					}
				}
			}
			return result;
		}
		
		/// <summary>
		/// Resizes both arrays to the same length. dataLength keeps its old value.
		/// </summary>
		internal void Resize(int length) {
			SystemHelper.Resize(ref Edges, length);
			SystemHelper.Resize(ref Widths, length);
		}
		
		/// <summary>
		/// Only lowers edges above maxValue, and requires Edges to be non-null.
		/// </summary>
		internal void ClampEdges(int maxValue) {
			for(int i = 0; i < Edges.Length; i++) {
				if(Edges[i] > maxValue) {
					Edges[i] = maxValue;
				}
			}
		}
		
		internal void ReverseInPlace() {
			Array.Reverse(Widths);
			if(Edges != null) {
				Array.Reverse(Edges);
			}
		}
		
		/// <summary>
		/// Copies the first dataLength widths and every edge, then reverses the copy. The source
		/// row is left unchanged and the weight is carried over.
		/// </summary>
		internal PatternRow CloneReversed() {
			int[] widths = new int[dataLength];
			Array.Copy(Widths, widths, dataLength);
			int[] edges = null;
			if(Edges != null) {
				edges = new int[Edges.Length];
				Array.Copy(Edges, edges, Edges.Length);
			}
			PatternRow clone = new PatternRow(widths, edges, Weight);
			clone.ReverseInPlace();
			return clone;
		}
	}

	/// <summary>
	/// Counts integer values in bins 0 to maxValue. It tracks the highest non-empty bin, the mode
	/// and the number of non-empty bins. Every update method ignores values outside that range.
	/// </summary>
	internal class Histogram {
		private int[] bins;
		private int size;
		private int maxIndex;
		private int modeIndex;
		
		private int modeCount;
		
		private int nonZeroBins;
		
		/// <summary>
		/// The default upper value of 2048 gives 2049 bins.
		/// </summary>
		internal Histogram() : this(2048) {
		}
		
		private int peak = -2147483647;
		
		internal Histogram(int maxValue) {
			size = maxValue + 1;
			bins = new int[size];
		}
		
		/// <summary>
		/// Counts non-empty bins from 1 up to below maxIndex/3 and compares that count with
		/// maxIndex/15. For maxIndex 30, bins 1 to 9 are checked, and the result is true when more
		/// than 2 of them are non-empty.
		/// </summary>
		internal bool IsSparse {
			get {
				int count = 0;
				for(int i = 1; i < maxIndex / 3; i++) {
					if(bins[i] > 0) {
						count++;
					}
				}
				return count > maxIndex / 15;
			}
		}
		
		internal int MaxIndex {
			get {
				return maxIndex;
			}
		}
		
		internal int ModeIndex {
			get {
				return modeIndex;
			}
		}
		
		/// <summary>
		/// Rounds the mean index of all bins whose count equals modeCount and stores it in peak.
		/// With modeCount 5 at bins 4 and 6, the result is (20+30)/10 = 5. When modeCount is 0, the
		/// matching bins add nothing and the result is 0.
		/// </summary>
		internal int ComputePeak {
			get {
				double weighted = 0.0;
				double total = 0.0;
				for(int i = 0; i < bins.Length; i++) {
					int count = bins[i];
					if(count == modeCount) {
						total += count;
						weighted += i * count;
					}
				}
				if(total != 0.0) {
					peak = (int)(Math.Round(weighted / total));
				} else {
					peak = 0;
				}
				return peak;
			}
		}
		
		internal int ModeCount {
			get {
				return modeCount;
			}
		}
		
		/// <summary>
		/// Out-of-range values read as 0, which lets the search methods probe past the ends without
		/// checks.
		/// </summary>
		internal int GetCount(int value) {
			if(value >= 0 && value < bins.Length) {
				return bins[value];
			}
			return 0;
		}
		
		internal int this[int value] {
			get {
				return GetCount(value);
			}
		}
		
		internal int NonZeroBins {
			get {
				return nonZeroBins;
			}
		}
		
		/// <summary>
		/// A lone non-empty bin returns the mode. Otherwise it walks from start to the first bin
		/// whose successor is lower, and returns the weighted mean index of a window of radius
		/// round(index/2), at least 1, around that bin.
		/// </summary>
		internal double FindValleyCentroid(int start) {
			if(NonZeroBins == 1) {
				return ModeIndex;
			}
			int[] counts = bins;
			// A small isolated count in bin 1 is cleared. This changes the bin but leaves
			// nonZeroBins as it was.
			if(counts[1] < 3 && counts[2] == 0) {
				ClearBin(1);
			}
			int index = start;
			for(; index < MaxIndex; index++) {
				if(counts[index] > counts[index + 1]) {
					break;
				}
			}
			int radius = Math.Max((int)(Math.Round(index / 2.0)), 1);
			int from = index - radius;
			int to = index + radius;
			if(to >= MaxIndex) {
				to = MaxIndex - 1;
			}
			if(from < 0) {
				from = 0;
			}
			double total = 0.0;
			double weighted = 0.0;
			int peakCount = counts[index];
			// When the bin after the window is not lower, the last bin in the window is halved.
			// This softens a slope that is still rising.
			bool rising = counts[to + 1] >= counts[to];
			// For example, with MaxIndex 6, start 1 and bins 1 to 6 holding 1,4,9,5,2,1, the walk
			// stops at 3 and the radius is 2, giving a window of 1 to 5 that is not rising. The
			// result is 66/21 ≈ 3.14.
			for(int i = from; i <= to; i++) {
				int count = counts[i];
				if(count != 0) {
					if(i == to) {
						if(rising) {
							count /= 2;
						}
					}
					weighted += i * count;
					total += count;
				}
			}
			// A peak at bin 1 followed by a bin at most a tenth of its count gives a fixed 1.5. An
			// empty window gives 2.0.
			if(index == 1 && counts[to + 1] <= peakCount / 10) {
				return 1.5;
			}
			if(weighted == 0.0) {
				return 2.0;
			}
			return weighted / total;
		}
		
		/// <summary>
		/// Integer weighted mean of bin indices over from to to inclusive. The bounds are not
		/// checked.
		/// </summary>
		internal double Mean(int from, int to) {
			int weighted = 0;
			int total = 0;
			for(int i = from; i <= to; i++) {
				total += bins[i];
				weighted += bins[i] * i;
			}
			return (double)weighted / total;
		}
		
		/// <summary>
		/// Zeroes the bin only. The mode, maxIndex and nonZeroBins are not updated.
		/// </summary>
		internal void ClearBin(int value) {
			bins[value] = 0;
		}
		
		/// <summary>
		/// Resets the bins and the tracked counters. The cached peak is kept.
		/// </summary>
		internal void Clear() {
			Array.Clear(bins, 0, bins.Length);
			modeIndex = modeCount = maxIndex = 0;
			nonZeroBins = 0;
		}
		
		/// <summary>
		/// Updates nonZeroBins and maxIndex but not the mode. ComputePeak and ModeIndex therefore
		/// only reflect Add and AddCount.
		/// </summary>
		internal void Increment(int value) {
			if(value < 0 || value >= size) {
				return ;
			}
			if(bins[value] == 0) {
				nonZeroBins++;
			}
			bins[value]++;
			if(value > maxIndex) {
				maxIndex = value;
			}
		}
		
		/// <summary>
		/// Compares the bin's new total with modeCount to update the mode.
		/// </summary>
		internal void AddCount(int value, int amount) {
			if(value < 0 || value >= size) {
				return ;
			}
			int count = bins[value];
			if(count == 0) {
				nonZeroBins++;
			}
			bins[value] += amount;
			count += amount;
			if(value > maxIndex) {
				maxIndex = value;
			}
			if(count > modeCount) {
				modeCount = count;
				modeIndex = value;
			}
		}
		
		/// <summary>
		/// The strict comparison means a tie keeps the earlier mode value.
		/// </summary>
		internal void Add(int value) {
			if(value < 0 || value >= size) {
				return ;
			}
			int count = bins[value];
			if(count == 0) {
				count = 1;
				nonZeroBins++;
			} else {
				count++;
			}
			bins[value] = count;
			if(value > maxIndex) {
				maxIndex = value;
			}
			if(count > modeCount) {
				modeCount = count;
				modeIndex = value;
			}
		}
		
		/// <summary>
		/// Values at even positions within each row go to even and values at odd positions go to
		/// odd. Zero and negative values are skipped, and values above maxValue are dropped by Add.
		/// </summary>
		internal static void Split(List<int[]> rows, out Histogram even, out Histogram odd, int maxValue) {
			even = new Histogram(maxValue);
			odd = new Histogram(maxValue);
			for(int i = 0; i < rows.Count; i++) {
				int[] row = rows[i];
				for(int j = 0; j < row.Length; j++) {
					if(row[j] > 0) {
						if(GeometryHelper.IsEven(j)) {
							even.Add(row[j]);
						} else {
							odd.Add(row[j]);
						}
					}
				}
			}
		}
		
		internal static void Split(int[][] rows, out Histogram even, out Histogram odd, int maxValue) {
			even = new Histogram(maxValue);
			odd = new Histogram(maxValue);
			for(int i = 0; i < rows.Length; i++) {
				int[] row = rows[i];
				for(int j = 0; j < row.Length; j++) {
					if(row[j] > 0) {
						if(GeometryHelper.IsEven(j)) {
							even.Add(row[j]);
						} else {
							odd.Add(row[j]);
						}
					}
				}
			}
		}

		/// <summary>
		/// Wraps the single row in a list and reuses the list overload.
		/// </summary>
		internal static void Split(int[] row, out Histogram even, out Histogram odd, int maxValue) {
			List<int[]> rows = new List<int[]>();
			rows.Add(row);
			Split(rows, out even, out odd, maxValue);
		}

		internal static Histogram FromValues(int[] values, int maxValue) {
			Histogram histogram = new Histogram(maxValue);
			for(int i = 0; i < values.Length; i++) {
				histogram.Add(values[i]);
			}
			return histogram;
		}

		/// <summary>
		/// Searches outward from the middle of the range, checking right then left at each distance
		/// and keeping a strictly smaller count. Ties therefore favour the bin nearest the centre,
		/// and the right side at equal distance. For from 0 and to 5, the centre is 2 and the
		/// offsets reach bins 0 to 4.
		/// </summary>
		internal int FindMinIndex(int from, int to) {
			int range = to - from;
			// A reversed range returns from. A range of one returns to when from's count is not
			// smaller.
			if(range <= 1) {
				if(range < 0) {
					return from;
				}
				if(range != 0 && GetCount(from) >= GetCount(to)) {
					return to;
				}
				return from;
			}
			int half = range / 2;
			int center = from + half;
			int best = center;
			int bestCount = GetCount(center);
			for(int offset = 1; offset <= half; offset++) {
				if(GetCount(center + offset) < bestCount) {
					best = center + offset;
					bestCount = GetCount(center + offset);
				}
				if(GetCount(center - offset) < bestCount) {
					best = center - offset;
					bestCount = GetCount(center - offset);
				}
			}
			return best;
		}
		
		/// <summary>
		/// Like FindMinIndex, but keeps a strictly larger count and also checks that the candidate
		/// lies within from to to. A reversed range returns to.
		/// </summary>
		internal int FindPeakIndex(int from, int to, bool detectPairs) {
			int range = to - from;
			if(range <= 1) {
				if(range < 0) {
					return to;
				}
				if(range != 0 && GetCount(from) <= GetCount(to)) {
					return to;
				}
				return from;
			}
			int half = range / 2;
			int center = from + half;
			int bestCount = GetCount(center);
			int left, right, first, second, third, fourth, lowFirst, highFirst, lowSecond, highSecond, threshold;
			// Pair detection handles a twin peak split by a near-empty gap, and returns the first
			// peak's index instead of the centre.
			if(detectPairs) {
				if(range == 3) {
					left = GetCount(center - 1);
					right = GetCount(center + 1);
					// The first count test compares the centre bin's count against the
					// neighbours' counts.
					if(bestCount * 10 < left && bestCount * 10 < right && GeometryHelper.AbsInt(left - right) < (left + right) / 10) {
						return center - 1;
					}
				}
				// Five bins, from to from+4, where the first four form two pairs. For counts
				// 50,2,1,48 the threshold is 9 and the highs differ by 2. Both lows are under 9,
				// so from is returned.
				if(range == 4) {
					first = GetCount(from);
					second = GetCount(from + 1);
					third = GetCount(from + 2);
					fourth = GetCount(from + 3);
					lowFirst = Math.Min(first, second);
					highFirst = Math.Max(first, second);
					lowSecond = Math.Min(third, fourth);
					highSecond = Math.Max(third, fourth);
					threshold = (highFirst + highSecond) / 10;
					if(GeometryHelper.AbsInt(highFirst - highSecond) < threshold && lowFirst < threshold && lowSecond < threshold) {
						if(first > second) {
							return from;
						}
						return from + 1;
					}
				}
			}
			int best = center;
			for(int offset = 1; offset <= half; offset++) {
				if(GetCount(center + offset) > bestCount && center + offset <= to) {
					best = center + offset;
					bestCount = GetCount(center + offset);
				}
				if(GetCount(center - offset) > bestCount && center - offset >= from) {
					best = center - offset;
					bestCount = GetCount(center - offset);
				}
			}
			return best;
		}
	}
	/// <summary>
	/// Dictionary-backed counts for values with no fixed upper bound, tracking the largest key and
	/// the mode. maxKey starts at 0, so negative values are counted but never become maxKey.
	/// </summary>
	[DefaultMember("Item")]
	
	internal class SparseHistogram {
		private int maxKey;
		
		private int modeKey;
		
		private int modeCount;
		
		internal int MaxKey {
			get {
				return maxKey;
			}
		}
		
		internal int DistinctCount {
			get {
				return counts.Keys.Count;
			}
		}
		
		/// <summary>
		/// The mode changes only on a strictly larger count, so the first value to reach a count
		/// keeps the mode on ties.
		/// </summary>
		internal void Add(int value) {
			int count = 0;
			if(counts.TryGetValue(value, out count)) {
				count++;
				counts[value] = count;
			} else {
				counts.Add(value, 1);
				count = 1;
			}
			if(value > maxKey) {
				maxKey = value;
			}
			if(count > modeCount) {
				modeCount = count;
				modeKey = value;
			}
		}
		
		internal int GetCount(int value) {
			if(counts.ContainsKey(value)) {
				return counts[value];
			}
			return 0;
		}
		
		private Dictionary<int, int> counts = new Dictionary<int, int>();
		private int peak = -2147483647;
	}

	internal partial class SegmentTracker {
		private Histogram histogram;
		private bool isReady;
		private int offset;
		private Dimensions current;
		private bool enabled = true;
		private bool isEmpty;
		private double scale;
		private int[] values;
		private Dictionary<int, Dimensions> cache = new Dictionary<int, Dimensions>();
		
		/// <summary>
		/// enabled is assigned before Initialize runs, so Initialize sees the caller's setting. The
		/// other constructors keep the default of true.
		/// </summary>
		internal SegmentTracker(Histogram histogram, int length, int start, bool enabled) {
			this.enabled = enabled;
			this.Initialize(histogram, length, start);
		}
		
		internal SegmentTracker(Histogram histogram, int length, int start) {
			this.Initialize(histogram, length, start);
		}
		
		/// <summary>
		/// Starts at position 0.
		/// </summary>
		internal SegmentTracker(Histogram histogram, int length) {
			this.Initialize(histogram, length, 0);
		}
	}

	internal partial class ScanTask : ScanStep {
		private int start;
		internal int step;
		internal int count;
		private ScanAngles angles;
		private Cursor cursor;
		private Vintasoft.Barcode.BarcodeReader reader;
		private List<ScanSegment> segments = new List<ScanSegment>();
		
		internal ScanTask(Vintasoft.Barcode.BarcodeReader reader, Cursor cursor, int start, int step, int count, ScanAngles angles) {
			this.start = start;
			this.step = step;
			this.count = count;
			this.cursor = cursor;
			this.angles = angles;
			this.reader = reader;
		}
		
		/// <summary>
		/// Sizes the buffers from the cursor's length, falling back to width + height + 1. Two
		/// scratch arrays, and optional histograms of length/4 when the reader collects them, are
		/// created once and shared by all count calls. Each call gets a new segment, and the
		/// position moves by step, so start 2, step 3 and count 4 scan positions 2, 5, 8 and 11.
		/// </summary>
		internal override void Execute() {
			int length = cursor.GetLength() > 0?cursor.GetLength():cursor.GetWidth() + cursor.GetHeight() + 1;
			int[] first = new int[length];
			int[] second = new int[length];
			Histogram firstHistogram = null;
			Histogram secondHistogram = null;
			if(reader.CollectHistograms) {
				firstHistogram = new Histogram(length / 4);
				secondHistogram = new Histogram(length / 4);
			}
			int position = start;
			for(int i = 0; i < count; i++) {
				reader.ScanLine(CreateSegment(), position, cursor, firstHistogram, secondHistogram, first, second, angles);
				position += step;
			}
		}
	}
	
	internal static partial class ScanConstants {
		
		internal static readonly string BannerText;
		
		private static int activeCount;
		
		private static int threadCount;
		
		/// <summary>
		/// Reads BannerText through BlobTextReader, zeroes activeCount and sets the thread count
		/// from SystemHelper.ProcessorCount.
		/// </summary>
		static ScanConstants() {
			BannerText = BlobTextReader.TextAt8926Len36();
			activeCount = 0;
			SetThreadCount(SystemHelper.ProcessorCount);
		}
	}
	
	/// <summary>
	/// Base for a unit of scanning work that callers run through Execute.
	/// </summary>
	internal abstract class ScanStep {
		
		internal abstract void Execute();
		
		protected ScanStep() {
		}
	}

	/// <summary>
	/// Pairs the trackers built for even and odd positions, matching the parity split done by
	/// Histogram.Split.
	/// </summary>
	internal class TrackerPair {
		private SegmentTracker even;
		private SegmentTracker odd;
		
		internal TrackerPair(SegmentTracker even, SegmentTracker odd) {
			this.even = even;
			this.odd = odd;
		}
		
		internal SegmentTracker Even {
			get {
				return even;
			}
		}
		
		internal SegmentTracker Odd {
			get {
				return odd;
			}
		}
		
		/// <summary>
		/// The parity of position picks the tracker, and index is passed to it unchanged.
		/// </summary>
		internal Dimensions ElementAt(int index, int position) {
			if(!GeometryHelper.IsEven(position)) {
				return odd.GetDimensions(index);
			}
			return even.GetDimensions(index);
		}
		
		/// <summary>
		/// Fills even slots from the even tracker's widths and odd slots from the odd tracker's
		/// widths. values must be at least as long as indices.
		/// </summary>
		internal void FillBinValues(int[] indices, int[] values) {
			for(int i = 0; i < indices.Length; i += 2) {
				values[i] = even.GetDimensions(indices[i]).Width;
			}
			for(int i = 1; i < indices.Length; i += 2) {
				values[i] = odd.GetDimensions(indices[i]).Width;
			}
		}
	}
	
	internal class ScanStepRunner : ScanStep {
		private ScanRange range;
		
		private Vintasoft.Barcode.BarcodeReader reader;
		
		internal ScanStepRunner(Vintasoft.Barcode.BarcodeReader reader, ScanRange range) : base() {
			this.reader = reader;
			this.range = range;
		}
		
		/// <summary>
		/// Each range value maps to one angle-band scan on the reader. Any other value throws
		/// NotImplementedException.
		/// </summary>
		internal override void Execute() {
			switch(range) {
				case ScanRange.ScanImage_0_45 :
					reader.ScanImage0To45();
					break;
				case ScanRange.ScanImage_90_135 :
					reader.ScanImage90To135();
					break;
				default :
					throw new NotImplementedException();
				
			}
		}
		
		internal enum ScanRange
		{
			ScanImage_0_45,
			ScanImage_90_135,
		}
	}
}
namespace Vintasoft.Barcode.BarcodeInfo {

	public class RSSInfo : BarcodeInfo1D {
		internal App.Strings.Rss14Part Part;
		internal int[][] SegmentRows;
		internal List<int[]> ExpandedSegments;
		internal List<int[]> StackedSegments;
		internal App.Strings.RssExpandedStackedDecoder ExpandedStacker;
		internal App.Strings.Rss14Reader RowBuilder;
		internal bool HasLinkage;
		internal int Rows = 1;
		/// <summary>
		/// Holds -1 until a setter assigns it. The property returns it only for types without a
		/// fixed count.
		/// </summary>
		private int segmentsInRow = -1;
		private int segmentsCount = -1;
		
		internal RSSInfo(BarcodeType type) {
			SetBarcodeType(type);
		}

		public bool LinkageFlag {
			get {
				return HasLinkage;
			}
		}

		/// <summary>
		/// RSS14Stacked always reports 2 rows. Other types report Rows, which is 1 unless
		/// SetRowsCount changes it.
		/// </summary>
		public int RowsCount {
			get {
				if(this.BarcodeType == BarcodeType.RSS14Stacked) {
					return 2;
				}
				return Rows;
			}
		}
		
		/// <summary>
		/// RSS14Stacked, RSS14 and RSSLimited have fixed counts. Other types return the stored
		/// value.
		/// </summary>
		public int SegmentsInRow {
			get {
				if(this.BarcodeType == BarcodeType.RSS14Stacked) {
					return 2;
				}
				if(this.BarcodeType == BarcodeType.RSS14) {
					return 4;
				}
				if(this.BarcodeType == BarcodeType.RSSLimited) {
					return 3;
				}
				return segmentsInRow;
			}
		}
		
		public int SegmentsCount {
			get {
				if(this.BarcodeType == BarcodeType.RSS14Stacked) {
					return 4;
				}
				if(this.BarcodeType == BarcodeType.RSS14) {
					return 4;
				}
				if(this.BarcodeType == BarcodeType.RSSLimited) {
					return 3;
				}
				return segmentsCount;
			}
		}
		
		/// <summary>
		/// Expanded parts build the text from ExpandedSegments, and RSS14 left or right parts build
		/// it from SegmentRows. Each group is formatted with the same format string read from
		/// BlobTextReader. Anything else falls back to the base value.
		/// </summary>
		public override string Value {
			get {
				if(ExpandedSegments != null && Part == App.Strings.Rss14Part.RSSExpandedPart) {
					StringBuilder result = new StringBuilder();
					for(int i = 0; i < ExpandedSegments.Count; i++) {
						result.Append(string.Format(App.Strings.BlobTextReader.TextAt2888Len10(), DigitsToString(ExpandedSegments[i])));
					}
					return result.ToString();
				}
				if(SegmentRows != null) {
					if(Part == App.Strings.Rss14Part.RSS14LeftPart || Part == App.Strings.Rss14Part.RSS14RightPart) {
						StringBuilder result = new StringBuilder();
						for(int i = 0; i < SegmentRows.Length; i++) {
							result.Append(string.Format(App.Strings.BlobTextReader.TextAt2888Len10(), DigitsToString(SegmentRows[i])));
						}
						return result.ToString();
					}
				}
				return base.Value;
			}
		}
		
		/// <summary>
		/// Joins the decimal text of each entry with no separator, so {0, 1, 12} becomes "0112".
		/// </summary>
		private string DigitsToString(int[] digits) {
			StringBuilder result = new StringBuilder(digits.Length);
			for(int i = 0; i < digits.Length; i++) {
				result.Append(digits[i].ToString());
			}
			return result.ToString();
		}

		/// <summary>
		/// Stacked types merge per-row infos into combined results. The expanded stacked type needs
		/// ExpandedStacker to be set, and all other types return the list unchanged.
		/// </summary>
		internal override List<IBarcodeInfo> StackInfos(List<IBarcodeInfo> infos) {
			if(this.BarcodeType == BarcodeType.RSS14Stacked) {
				return App.Strings.Rss14StackedDecoder.MergeStackedPairs(infos);
			}
			if(this.BarcodeType == BarcodeType.RSSExpandedStacked) {
				return ExpandedStacker.MergeStackedRows(infos);
			}
			return infos;
		}
		
		internal void SetLinkageFlag(bool value) {
			HasLinkage = value;
		}
		
		internal void SetRowsCount(int value) {
			Rows = value;
		}
		
		internal void SetSegmentsInRow(int value) {
			segmentsInRow = value;
		}
		
		internal void SetSegmentsCount(int value) {
			segmentsCount = value;
		}
	}
}
namespace App.Strings {
	
	internal partial class ValueRange {
		private float minimum;
		private float maximum;
		private float minPercent;
		private float maxPercent;
		private float lastValue = Single.MinValue;
		private float stepValue;
		private int lastReported = int.MinValue;
		private int current;
		private float lastPercent = Single.MinValue;
		
		/// <summary>
		/// SetValue(minimum) runs during construction, so the current value starts at the minimum's
		/// mapping.
		/// </summary>
		internal ValueRange(float minimum, float maximum, float minPercent, float maxPercent) {
			this.minimum = minimum;
			this.maximum = maximum;
			this.minPercent = minPercent;
			this.maxPercent = maxPercent;
			SetValue(minimum);
		}
		
		internal ValueRange(float minimum, float maximum) : this(minimum, maximum, 0.0f, 100.0f) {
		}
		
		/// <summary>
		/// A count maps to the range 0 to count-1, so 10 items cover 0 to 9.
		/// </summary>
		internal ValueRange(int count) : this(0.0f, count - 1, 0.0f, 100.0f) {
		}
		
		/// <summary>
		/// True whenever the current value differs from the last one read through CurrentValue.
		/// </summary>
		internal bool HasChanged {
			get {
				return !(current == lastReported);
			}
		}
		
		/// <summary>
		/// Reading this property marks the value as reported, so HasChanged turns false until the
		/// value changes again.
		/// </summary>
		internal int CurrentValue {
			get {
				lastReported = current;
				return current;
			}
		}
	}
	
}
namespace Vintasoft.Barcode {
	
	public sealed class InternalErrorException : Exception {
		private string message;
		
		/// <summary>
		/// Builds the report in a fixed order: a header, the inner exception's type and message,
		/// the reader settings, the assembly version, the OS version and the processor count. Then
		/// come a performance counter value and the working set, both divided by 1048576, and
		/// finally the inner stack trace.
		/// </summary>
		internal InternalErrorException(Exception exception, Vintasoft.Barcode.BarcodeReader reader) : base(exception.Message, exception) {
			StringBuilder report = new StringBuilder();
			report.Append(App.Strings.BlobTextReader.TextAt12522Len334() + System.Environment.NewLine);
			report.Append(string.Format(App.Strings.BlobTextReader.TextAt15892Len16() + System.Environment.NewLine, InnerException.GetType().ToString(), InnerException.Message));
			report.Append(App.Strings.BlobTextReader.TextAt7736Len48() + System.Environment.NewLine + reader.Settings.ToString() + System.Environment.NewLine);
			report.Append(App.Strings.BlobTextReader.TextAt6820Len26() + Vintasoft.Barcode.BarcodeGlobalSettings.AssemblyVersion + System.Environment.NewLine);
			report.Append(App.Strings.BlobTextReader.TextAt15302Len24() + System.Environment.OSVersion + System.Environment.NewLine);
			report.Append(App.Strings.BlobTextReader.TextAt6288Len34() + App.Strings.SystemHelper.ProcessorCount + System.Environment.NewLine);
			try {
				// If the counter cannot be created or read, the empty catch leaves that line out
				// of the report and construction continues.
				long memory = new PerformanceCounter(App.Strings.BlobTextReader.TextAt5882Len12(), App.Strings.BlobTextReader.TextAt14978Len30()).RawValue;
				report.Append(App.Strings.BlobTextReader.TextAt14840Len36() + (memory / 1048576) + System.Environment.NewLine);
			} catch {
			}
			report.Append(App.Strings.BlobTextReader.TextAt4940Len34() + (System.Environment.WorkingSet / 1048576).ToString() + System.Environment.NewLine + System.Environment.NewLine);
			report.Append(App.Strings.BlobTextReader.TextAt0Len24() + System.Environment.NewLine + InnerException.StackTrace + System.Environment.NewLine);
			message = report.ToString();
		}
		
		/// <summary>
		/// Returns the built report rather than the inner exception's message, and ToString returns
		/// the same text.
		/// </summary>
		public override string Message {
			get {
				return message;
			}
		}
		
		/// <summary>
		/// Exposes the inner exception's stack trace instead of this exception's own.
		/// </summary>
		public override string StackTrace {
			get {
				return InnerException.StackTrace;
			}
		}

		public override string ToString() {
			return message;
		}
	}
}
