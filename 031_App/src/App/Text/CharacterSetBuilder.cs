/*
 * Collects base tables plus inclusion and removal ranges in fluent calls, then compiles them into
 * a CodePointRanges. Ranges are stored flat as start,end pairs, and a single code point becomes
 * the pair (n,n). For example, IncludeRange(0x41,0x5A).IncludeCodePoint(0x61) leaves inclusions as
 * [0x41,0x5A,0x61,0x61]. Build needs at least one base table and passes all three lists to
 * RangeTableCompiler.Compile.
 */
using System;
using System.Security.Cryptography;

namespace App.Text
{
	internal class CharacterSetBuilder
	{
		private readonly System.Collections.Generic.List<int[]> tables;

		private readonly System.Collections.Generic.List<int> inclusions;

		private readonly System.Collections.Generic.List<int> removals;

		internal CharacterSetBuilder(params int[][] initialTables)
		{
			this.tables = new System.Collections.Generic.List<int[]>(initialTables);
			this.inclusions = new System.Collections.Generic.List<int>();
			this.removals = new System.Collections.Generic.List<int>();
		}

		internal CharacterSetBuilder IncludeCodePoint(int index)
		{
			this.IncludeRange(index, index);
			return this;
		}

		public CharacterSetBuilder IncludeRange(int start, int end)
		{
			this.inclusions.Add(start);
			this.inclusions.Add(end);
			return this;
		}

		internal CharacterSetBuilder ExcludeCodePoint(int index)
		{
			this.ExcludeRange(index, index);
			return this;
		}

		internal CharacterSetBuilder ExcludeRange(int start, int end)
		{
			this.removals.Add(start);
			this.removals.Add(end);
			return this;
		}

		internal CodePointRanges Build()
		{
			// With no base tables there is nothing to start from, so Build throws
			// InvalidOperationException even if ranges were added.
			if (this.tables.Count == 0)
				throw new System.InvalidOperationException();
			int[] compiledTable = RangeTableCompiler.Compile(this.tables.ToArray(), this.inclusions.ToArray(), this.removals.ToArray());
			return new CodePointRanges(compiledTable);
		}
	}
}
