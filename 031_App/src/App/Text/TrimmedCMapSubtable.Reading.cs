using System.Collections.Generic;

namespace App.Text
{
	/// <summary>
	/// Format 6 of the 'cmap' table: a trimmed table, one glyph for each code of a dense range
	/// (OpenType specification, "cmap", format 6).
	/// </summary>
	internal partial class TrimmedCMapSubtable
	{
		internal override void ReadData()
		{
			FontStream stream = GetStream();
			SetLength(stream.ReadUInt16());
			SetLanguage(stream.ReadUInt16());
			uint first = stream.ReadUInt16();
			int count = stream.ReadUInt16();
			for (uint i = 0; i < count; i++)
			{
				ushort glyph = stream.ReadUInt16();
				if (glyph != 0)
					GetMapping()[first + i] = glyph;
			}
		}

		/// <summary>Builds the glyph array of the code range.</summary>
		private void BuildGlyphIds()
		{
			List<uint> codes = new List<uint>(GetMapping().Keys);
			codes.Sort();
			ushort firstCode = codes.Count > 0 ? (ushort)codes[0] : (ushort)0;
			int count = codes.Count > 0 ? (int)(codes[codes.Count - 1] - firstCode + 1) : 0;
			glyphIds = new ushort[count];
			foreach (uint code in codes)
				glyphIds[code - firstCode] = (ushort)GetMapping()[code];
			subtableLength = (ushort)(10 + count * 2);
		}
	}
}
