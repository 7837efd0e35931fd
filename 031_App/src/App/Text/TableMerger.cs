/*
 * Combine merges the dictionaries, adds extra entries, then deletes keys. At each merge and add
 * step the first value seen for a key wins. The result is a SortedDictionary copy, so the first
 * input dictionary is never changed. For example, merging [{1:a},{1:b,2:c}] with additions
 * [{2:d,3:e}] and removals [1] gives {2:c,3:e}.
 */
using System.Collections.Generic;

namespace App.Text
{
	internal static class TableMerger
	{
		internal static IDictionary<int, int[]> Combine(IDictionary<int, int[]>[] arrays, IDictionary<int, int[]>[] additions, int[] removals)
		{
			return Remove(Add(Merge(arrays), additions), removals);
		}

		private static IDictionary<int, int[]> Remove(IDictionary<int, int[]> initialTable, int[] removals)
		{
			// The ContainsKey check makes absent or repeated keys in removals harmless.
			foreach (int i in removals)
				if (initialTable.ContainsKey(i))
					initialTable.Remove(i);

			return initialTable;
		}

		private static IDictionary<int, int[]> Add(IDictionary<int, int[]> initialTable, IDictionary<int, int[]>[] additions)
		{
			for (int i = 0; i < additions.Length; i++)
			{
				foreach (KeyValuePair<int, int[]> pair in additions[i])
				{
					if (!initialTable.ContainsKey(pair.Key))
						initialTable.Add(pair.Key, pair.Value);
				}
			}

			return initialTable;
		}

		private static IDictionary<int, int[]> Merge(IDictionary<int, int[]>[] arrays)
		{
			// With no input dictionaries, an empty sorted table is returned so that Add and Remove
			// still have a table to work on.
			if (arrays.Length == 0)
				return new SortedDictionary<int, int[]>();
			SortedDictionary<int, int[]> compiledTable = new SortedDictionary<int, int[]>(arrays[0]);
			for (int i = 1; i < arrays.Length; i++)
			{
				foreach (KeyValuePair<int, int[]> pair in arrays[i])
				{
					if (!compiledTable.ContainsKey(pair.Key))
						compiledTable.Add(pair.Key, pair.Value);
				}
			}

			return compiledTable;
		}
	}
}
