/*
 * Creates the font table entry class that matches a table tag, and falls back to a plain
 * FontEntryBase for a null or unknown tag.
 */
using System.Collections.Generic;

namespace App.Text
{
	internal static class TableFactory
	{
		internal static FontEntryBase CreateTable(FontStream source, string tag, GlyphSource glyphSource)
		{
			string text = tag;
			if (text != null)
			{
				// The tag-to-case dictionary is built once and cached in ResourceCache.cxv for
				// later calls.
				if (ResourceCache.cxv == null)
				{
					Dictionary<string, int> dictionary = new Dictionary<string, int>(14);
					// Several keys are the same strings that entry classes pass to their base
					// constructors, such as DecodeText338 for HeadTable and DecodeText343 for
					// GlyphMetricsTable. A tag changed in one place must also change in the other,
					// or the match is lost.
					dictionary.Add(StringTable.DecodeText342(), 0);
					dictionary.Add(StringTable.DecodeText343(), 1);
					dictionary.Add(StringTable.DecodeText344(), 2);
					dictionary.Add(StringTable.DecodeText340(), 3);
					dictionary.Add(StringTable.DecodeText345(), 4);
					dictionary.Add(StringTable.DecodeText338(), 5);
					dictionary.Add(StringTable.DecodeText337(), 6);
					dictionary.Add(StringTable.DecodeText335(), 7);
					dictionary.Add(StringTable.DecodeText333(), 8);
					dictionary.Add(StringTable.DecodeText332(), 9);
					dictionary.Add(StringTable.DecodeText346(), 10);
					dictionary.Add(StringTable.DecodeText347(), 11);
					dictionary.Add(StringTable.DecodeText348(), 12);
					dictionary.Add(StringTable.DecodeText349(), 13);
					ResourceCache.cxv = dictionary;
				}
				if (ResourceCache.cxv.TryGetValue(text, out int index))
				{
					// Case numbers follow the insertion order above, so a new tag needs both a
					// dictionary entry and a matching case.
					switch (index)
					{
					case 0:
						return new CMapTable(source, glyphSource);
					case 1:
						return new GlyphMetricsTable(source, glyphSource);
					case 2:
						return new SubsetTable(source, glyphSource);
					case 3:
						return new LocaTable(source, glyphSource);
					case 4:
						return new GenericTable(source, glyphSource);
					case 5:
						return new HeadTable(source, glyphSource);
					case 6:
						return new HheaTable(source, glyphSource);
					case 7:
						return new HintProgram(source, glyphSource);
					case 8:
						return new GlyphOffsetTable(source, glyphSource);
					case 9:
						return new PostTable(source, glyphSource);
					case 10:
						return new OpaqueTable(source, glyphSource);
					case 11:
						return new FontNameTable(source, glyphSource);
					case 12:
						return new GlyphInfoTable(source, glyphSource);
					case 13:
						return new FontDescriptorEntry(source, glyphSource);
					}
				}
			}
			// An unknown tag still gets an entry that carries the tag.
			return new FontEntryBase(source, tag, glyphSource);
		}
	}
}
