/*
 * Format 6 cmap subtable for one unbroken run of codes. GetLength rebuilds the glyph id array on
 * each call before returning the length.
 */
using System.Collections.Generic;

namespace App.Text
{
	internal partial class TrimmedCMapSubtable : CMapSubtable
	{
		private ushort[] glyphIds;

		private ushort subtableLength;

		internal TrimmedCMapSubtable(FontStream source, uint offset)
			: base(source, offset, 6)
		{
		}

		internal TrimmedCMapSubtable(ushort language, Dictionary<uint, uint> codes)
			: base(6, language, codes)
		{
		}

		internal override uint GetLength()
		{
			BuildGlyphIds();
			return subtableLength;
		}
	}
}
