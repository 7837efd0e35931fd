/*
 * Holds the helpers for preparing and checking text. BidiStringValidator tests each character of a
 * string against three CodePointRanges sets. It rejects prohibited characters and any string that
 * mixes right-to-left (RandAL) and left-to-right characters in a way it does not allow.
 * CharMapBuilder collects dictionary mappings, exclusions, flags and range-to-target mappings, and
 * Build turns them into one CompositeCharLookup: a SortedCharLookup followed by one
 * RangeCharLookup per range mapping. MappingTables exposes shared lookup dictionaries, and
 * OsVersion, AssemblyReference and NamedValue are small value holders.
 */
using System;

namespace App.Text
{
	internal class OsVersion
	{
		/// <summary>
		/// These are read once, when the type is first initialized, and every later call returns
		/// the cached numbers.
		/// </summary>
		private static int major = System.Environment.OSVersion.Version.Major;
		private static int minor = System.Environment.OSVersion.Version.Minor;

		internal static int MajorVersion()
		{
			return major;
		}

		internal static int MinorVersion()
		{
			return minor;
		}

		internal static bool IsWindows7()
		{
			// Only version 6.1 matches, so 6.2 or 10.0 returns false.
			return OsVersion.MajorVersion() == 6 && OsVersion.MinorVersion() == 1;
		}

		public OsVersion()
			: base()
		{
		}
	}
	internal class AssemblyReference
	{
		private System.Reflection.AssemblyName assemblyName;
		private System.Version version;
		private System.Type type;
		private string name;

		internal AssemblyReference(System.Reflection.AssemblyName assemblyName, System.Version version, string name)
			: base()
		{
			this.assemblyName = assemblyName;
			this.name = name;
			this.version = version;
		}

		/// <summary>
		/// Takes the assembly name and version from source, and the given name replaces source's
		/// name.
		/// </summary>
		internal AssemblyReference(AssemblyReference source, string name)
			: base()
		{
			assemblyName = source.assemblyName;
			version = source.version;
			this.name = name;
		}
	}

	internal class NamedValue
	{
		private object value;
		private string key;

		internal NamedValue(object value, string key)
			: base()
		{
			this.value = value;
			this.key = key;
		}

		internal object ObjectValue()
		{
			return value;
		}

		internal string KeyName()
		{
			return key;
		}
	}

	internal abstract class StringValidator
	{
		internal abstract string Apply(string value);

		protected StringValidator()
			: base()
		{
		}
	}
	internal class BidiStringValidator : StringValidator
	{
		private readonly CodePointRanges prohibited;

		private readonly CodePointRanges randAL;

		private readonly CodePointRanges leftToRight;

		internal BidiStringValidator(CodePointRanges prohibited, CodePointRanges randAL, CodePointRanges leftToRight)
			: base()
		{
			this.prohibited = prohibited;
			this.randAL = randAL;
			this.leftToRight = leftToRight;
		}

		/// <summary>
		/// The input is returned unchanged if it passes. A prohibited character throws
		/// InvalidCharException. Once any RandAL character appears, the string must start with one,
		/// contain no left-to-right character and end with one; otherwise a plain Exception is
		/// thrown. An empty string skips the loop and is returned as is.
		/// </summary>
		internal override string Apply(string value)
		{
			bool firstIsNotRandAL = false;
			bool lastIsRandAL = false;
			bool hasRandAL = false;
			bool hasLeftToRight = false;
			bool isFirst = true;

			foreach (char ch in value)
			{
				if (prohibited.Contains(ch))
				{
					throw new InvalidCharException(ch);
				}
				lastIsRandAL = randAL.Contains(ch);
				hasRandAL = hasRandAL || lastIsRandAL;
				// On the first character firstIsNotRandAL is still false, so this check only takes
				// effect from the second character on. For example, with a left-to-right character
				// 'a' and a RandAL character X, "aX" sets firstIsNotRandAL after 'a' and throws at
				// X.
				if (hasRandAL && firstIsNotRandAL)
				{
					throw new System.Exception();
				}
				hasLeftToRight = hasLeftToRight || leftToRight.Contains(ch);
				// Both flags are cumulative, so the order does not matter: a RandAL character
				// before or after a left-to-right character fails alike.
				if (hasRandAL && hasLeftToRight)
				{
					throw new System.Exception();
				}
				if (isFirst)
				{
					isFirst = false;
					// This is set after the checks, so hasRandAL here reflects only the first
					// character.
					firstIsNotRandAL = !hasRandAL;
				}
			}
			// Catches strings that begin RandAL but end on a character outside the RandAL set.
			if (hasRandAL && !lastIsRandAL)
			{
				throw new System.Exception();
			}
			return value;
		}
	}
	internal partial class CodePointRanges
	{
		private readonly int[] ranges;

		private readonly int rangeCount;

		internal CodePointRanges(int[] ranges)
			: base()
		{
			// Ranges are stored as flat pairs of bounds, so an odd length throws. For example, 6
			// entries give a rangeCount of 3.
			if (ranges.Length % 2 != 0)
			{
				throw new System.ArgumentException();
			}
			this.ranges = ranges;
			rangeCount = ranges.Length / 2;
		}
	}

	internal class InvalidCharException : System.Exception
	{
		internal InvalidCharException(char ch)
			: base(string.Format(StringTable.GetInvalidCharFormat(), ch))
		{
		}
	}
	internal abstract class CharLookup
	{
		internal abstract bool IsMapped(int codePoint);

		internal abstract int[] GetMapping(int codePoint);

		protected CharLookup()
			: base()
		{
		}
	}
	internal class CharMapBuilder
	{
		private readonly System.Collections.Generic.List<System.Collections.Generic.IDictionary<int, int[]>> mappings;
		private readonly System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<int[], int[]>> rangeMappings;
		private readonly System.Collections.Generic.List<System.Collections.Generic.IDictionary<int, int[]>> exclusions;
		private readonly System.Collections.Generic.List<int> flags;

		internal CharMapBuilder(params System.Collections.Generic.IDictionary<int, int[]>[] mappings)
			: base()
		{
			// The params array is copied into a new list, so later AddDictionary calls leave the
			// caller's array untouched.
			this.mappings = new System.Collections.Generic.List<System.Collections.Generic.IDictionary<int, int[]>>(mappings);
			rangeMappings = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<int[], int[]>>();
			exclusions = new System.Collections.Generic.List<System.Collections.Generic.IDictionary<int, int[]>>();
			flags = new System.Collections.Generic.List<int>();
		}

		internal CharMapBuilder Map(int[] ranges, int target)
		{
			// Wraps the single target in a one-element array.
			return Map(ranges, new int[] { target });
		}

		internal CharMapBuilder Map(int[] ranges, int[] target)
		{
			rangeMappings.Add(new System.Collections.Generic.KeyValuePair<int[], int[]>(ranges, target));
			return this;
		}

		internal CharMapBuilder AddDictionary(System.Collections.Generic.IDictionary<int, int[]> mapping)
		{
			mappings.Add(mapping);
			return this;
		}

		internal CharMapBuilder Exclude(System.Collections.Generic.IDictionary<int, int[]> mapping)
		{
			exclusions.Add(mapping);
			return this;
		}

		internal CharMapBuilder AddFlag(int flag)
		{
			flags.Add(flag);
			return this;
		}

		internal CharLookup Build()
		{
			// Flags alone do not count as content, so a builder holding only flags throws here.
			if (mappings.Count == 0 && exclusions.Count == 0 && rangeMappings.Count == 0)
			{
				throw new System.InvalidOperationException(StringTable.GetEmptyBuilderMessage());
			}
			System.Collections.Generic.List<CharLookup> lookups = new System.Collections.Generic.List<CharLookup>();
			// The dictionaries, exclusions and flags are merged into one SortedCharLookup, which
			// is added first even when no dictionaries were given.
			lookups.Add(new SortedCharLookup(TableMerger.Combine(mappings.ToArray(), exclusions.ToArray(), flags.ToArray())));
			foreach (System.Collections.Generic.KeyValuePair<int[], int[]> rangeMapping in rangeMappings)
			{
				// Each range mapping is compiled on its own, with no exclusions but with the same
				// flags. The result must have an even length, or the CodePointRanges constructor
				// throws.
				int[] ranges = SetCompiler.Compile(new int[][] { rangeMapping.Key }, new int[0], flags.ToArray());
				lookups.Add(new RangeCharLookup(new CodePointRanges(ranges), rangeMapping.Value));
			}
			return new CompositeCharLookup(lookups);
		}
	}
	internal partial class CompositeCharLookup : CharLookup
	{
		private readonly System.Collections.Generic.ICollection<CharLookup> lookups;

		internal CompositeCharLookup(System.Collections.Generic.ICollection<CharLookup> lookups)
			: base()
		{
			this.lookups = lookups;
		}
	}

	internal partial class SortedCharLookup : CharLookup
	{
		private readonly System.Collections.Generic.SortedList<int, int[]> mappings;

		internal SortedCharLookup(System.Collections.Generic.IDictionary<int, int[]> mappings)
			: base()
		{
			// Copies the entries into a list ordered by code point.
			this.mappings = new System.Collections.Generic.SortedList<int, int[]>(mappings);
		}
	}

	internal static class MappingTables
	{
		internal static readonly System.Collections.Generic.IDictionary<int, int[]> PrimaryMapping1;

		internal static readonly System.Collections.Generic.IDictionary<int, int[]> SecondaryMapping1;

		internal static readonly System.Collections.Generic.IDictionary<int, int[]> PrimaryMapping2;

		internal static readonly System.Collections.Generic.IDictionary<int, int[]> SecondaryMapping2;

		internal static readonly System.Collections.Generic.IDictionary<int, int[]> PrimaryMapping3;

		internal static readonly System.Collections.Generic.IDictionary<int, int[]> SecondaryMapping3;

		/// <summary>
		/// Each primary and secondary pair refers to the same dictionary instance, so a change made
		/// through one is seen through the other.
		/// </summary>
		static MappingTables()
		{
			PrimaryMapping1 = LookupTables.GroupsFirst;
			SecondaryMapping1 = LookupTables.GroupsFirst;
			PrimaryMapping2 = LookupTables.GroupsSecond;
			SecondaryMapping2 = LookupTables.GroupsSecond;
			PrimaryMapping3 = LookupTables.GroupsThird;
			SecondaryMapping3 = LookupTables.GroupsThird;
		}
	}
}
