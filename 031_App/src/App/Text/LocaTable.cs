/*
 * Table entry holding glyph offsets, glyph order and remapping, glyphs and serialized glyph data.
 */
using System.Collections.Generic;

namespace App.Text
{
	internal partial class LocaTable : FontEntryBase
	{
		internal static readonly string TableTag = StringTable.DecodeText340();

		private uint[] offsets;

		private List<ushort> glyphOrder;

		private Dictionary<ushort, ushort> glyphMap;

		private byte[] data;

		private Glyph[] glyphs;

		internal LocaTable(FontStream source, GlyphSource glyphSource)
			: base(source, TableTag, glyphSource)
		{
		}

		internal override uint GetLength()
		{
			// The glyph data is built on the first length request and reused afterwards, so the
			// length reflects that first build.
			if (data == null)
			{
				BuildGlyphData();
			}
			return (uint)data.Length;
		}
	}
}
