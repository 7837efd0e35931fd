using System.Collections.Generic;

namespace App.Text
{
	internal static partial class GlyphTable
	{
		/// <summary>
		/// Returns the glyph-name table (glyph name to Unicode code point).
		/// </summary>
		internal static Dictionary<string, uint> kyw()
		{
			return nameToId;
		}

		/// <summary>
		/// Returns the glyph-name table (glyph name to Unicode code point).
		/// </summary>
		internal static Dictionary<string, uint> GetGlyphNameTable()
		{
			return nameToId;
		}
	}
}
