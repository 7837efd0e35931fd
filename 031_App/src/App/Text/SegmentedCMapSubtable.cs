/*
 * Format 12 cmap subtable for 32-bit codes. GetLength rebuilds the group array from the mapping on
 * every call before returning the length.
 */
using System.Collections.Generic;

namespace App.Text
{
	internal partial class SegmentedCMapSubtable : CMapSubtable
	{
		private uint[] groups;

		private uint subtableLength;

		internal SegmentedCMapSubtable(FontStream source, uint offset)
			: base(source, offset, 12)
		{
		}

		internal SegmentedCMapSubtable(uint language, Dictionary<uint, uint> codes)
			: base(12, language, codes)
		{
		}

		internal override uint GetLength()
		{
			BuildSegments();
			return subtableLength;
		}
	}
}
