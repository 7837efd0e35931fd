using System.Collections.Generic;

namespace App.Text
{
	internal partial class CodePointRanges
	{
		/// <summary>
		/// Returns whether the code point lies in one of the ranges (pairs of first and last code
		/// point, sorted, not overlapping).
		/// </summary>
		internal bool Contains(int codePoint)
		{
			int low = 0;
			int high = rangeCount - 1;
			while (low <= high)
			{
				int middle = (low + high) / 2;
				if (codePoint < ranges[middle * 2])
					high = middle - 1;
				else if (codePoint > ranges[middle * 2 + 1])
					low = middle + 1;
				else
					return true;
			}
			return false;
		}
	}

	internal partial class SortedCharLookup
	{
		internal override bool IsMapped(int codePoint)
		{
			return mappings.ContainsKey(codePoint);
		}

		internal override int[] GetMapping(int codePoint)
		{
			int[] mapping;
			if (mappings.TryGetValue(codePoint, out mapping))
				return mapping;
			return null;
		}
	}

	internal partial class CompositeCharLookup
	{
		internal override bool IsMapped(int codePoint)
		{
			foreach (CharLookup lookup in lookups)
			{
				if (lookup.IsMapped(codePoint))
					return true;
			}
			return false;
		}

		/// <summary>
		/// The first lookup that maps the code point gives the mapping.
		/// </summary>
		internal override int[] GetMapping(int codePoint)
		{
			foreach (CharLookup lookup in lookups)
			{
				if (lookup.IsMapped(codePoint))
					return lookup.GetMapping(codePoint);
			}
			return null;
		}
	}

	/// <summary>
	/// Maps every code point of a set of ranges to one sequence.
	/// </summary>
	internal class RangeCharLookup : CharLookup
	{
		private readonly CodePointRanges ranges;
		private readonly int[] target;

		internal RangeCharLookup(CodePointRanges ranges, int[] target)
		{
			this.ranges = ranges;
			this.target = target;
		}

		internal override bool IsMapped(int codePoint)
		{
			return ranges.Contains(codePoint);
		}

		internal override int[] GetMapping(int codePoint)
		{
			return ranges.Contains(codePoint) ? target : null;
		}
	}

	/// <summary>
	/// Joins sets of code point ranges into one sorted list of disjoint ranges.
	/// </summary>
	internal static class SetCompiler
	{
		/// <summary>
		/// Returns the ranges (pairs of first and last code point) of the union of the range sets and
		/// the added code points, without the removed code points.
		/// </summary>
		internal static int[] Compile(int[][] rangeSets, int[] additions, int[] removals)
		{
			List<KeyValuePair<int, int>> ranges = new List<KeyValuePair<int, int>>();
			foreach (int[] set in rangeSets)
			{
				for (int i = 0; i + 1 < set.Length; i += 2)
					ranges.Add(new KeyValuePair<int, int>(set[i], set[i + 1]));
			}
			foreach (int codePoint in additions)
				ranges.Add(new KeyValuePair<int, int>(codePoint, codePoint));
			foreach (int codePoint in removals)
			{
				List<KeyValuePair<int, int>> split = new List<KeyValuePair<int, int>>();
				foreach (KeyValuePair<int, int> range in ranges)
				{
					if (codePoint < range.Key || codePoint > range.Value)
					{
						split.Add(range);
						continue;
					}
					if (range.Key < codePoint)
						split.Add(new KeyValuePair<int, int>(range.Key, codePoint - 1));
					if (codePoint < range.Value)
						split.Add(new KeyValuePair<int, int>(codePoint + 1, range.Value));
				}
				ranges = split;
			}
			ranges.Sort((a, b) => a.Key.CompareTo(b.Key));
			List<int> result = new List<int>();
			foreach (KeyValuePair<int, int> range in ranges)
			{
				int count = result.Count;
				if (count > 0 && range.Key <= result[count - 1] + 1)
				{
					if (range.Value > result[count - 1])
						result[count - 1] = range.Value;
				}
				else
				{
					result.Add(range.Key);
					result.Add(range.Value);
				}
			}
			return result.ToArray();
		}
	}
}
