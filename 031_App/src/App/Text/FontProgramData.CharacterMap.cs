using System.Collections.Generic;

namespace App.Text
{
	internal partial class FontProgramData
	{
		/// <summary>
		/// Returns the bytes of the tables a PDF reader uses and the 'cmap' table, which a simple TrueType
		/// font needs to find the glyphs of its codes (PDF 32000-1, 9.6.6.4).
		/// </summary>
		internal byte[] GetBytesWithCharacterMap()
		{
			List<FontEntryBase> written = new List<FontEntryBase>();
			foreach (FontEntryBase table in source.GetTables())
			{
				string tag = source.GetTag(table);
				if (tag == "cmap" || System.Array.IndexOf(SubsetTableTags, tag) >= 0)
					written.Add(table);
			}
			return source.WriteTables(written);
		}
	}
}
