/*
 * Format 14 cmap subtable that can be built from a code map. Reading consumes only a 32-bit length
 * followed by a 32-bit value stored as the language.
 */
using System.Collections.Generic;

namespace App.Text
{
	internal class VariationSelectorSubtable : CMapSubtable
	{
		internal VariationSelectorSubtable(FontStream source, uint offset)
			: base(source, offset, 14)
		{
		}

		internal VariationSelectorSubtable(uint language, Dictionary<uint, uint> codes)
			: base(14, language, codes)
		{
		}

		internal override void ReadData()
		{
			SetLength(GetStream().ReadUInt32());
			SetLanguage(GetStream().ReadUInt32());
		}

		internal override bool GetGlyphIndex(out uint glyphIndex)
		{
			glyphIndex = GetLanguage();
			return true;
		}
	}
}
