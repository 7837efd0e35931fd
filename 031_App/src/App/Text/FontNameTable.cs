/*
 * Font table entry registered under TableTag that holds two data spans and a dictionary from glyph
 * names to numbers.
 */
using System.Collections.Generic;

namespace App.Text
{
	internal class FontNameTable : FontEntryBase
	{
		internal static readonly string TableTag = StringTable.DecodeText347();

		private TableSpan nameData;

		private TableSpan stringData;

		private Dictionary<string, uint> glyphNameIndex = new Dictionary<string, uint>();

		internal FontNameTable(FontStream source, GlyphSource glyphSource)
			: base(source, TableTag, glyphSource)
		{
		}
	}
}
