using System.Collections.Generic;

namespace App.Text
{
	/// <summary>
	/// Format 12 of the 'cmap' table: segmented coverage, groups of sequential codes mapped to
	/// sequential glyphs (OpenType specification, "cmap", format 12).
	/// </summary>
	internal partial class SegmentedCMapSubtable
	{
		internal override void ReadData()
		{
			FontStream stream = GetStream();
			stream.ReadUInt16();
			SetLength(stream.ReadUInt32());
			SetLanguage(stream.ReadUInt32());
			uint groupCount = stream.ReadUInt32();
			for (uint i = 0; i < groupCount; i++)
			{
				uint startCode = stream.ReadUInt32();
				uint endCode = stream.ReadUInt32();
				uint glyph = stream.ReadUInt32();
				for (uint code = startCode; code <= endCode && code >= startCode; code++)
					GetMapping()[code] = glyph + code - startCode;
			}
		}

		/// <summary>Builds the groups of the mapping.</summary>
		private void BuildSegments()
		{
			List<uint> codes = new List<uint>(GetMapping().Keys);
			codes.Sort();
			List<uint> values = new List<uint>();
			for (int i = 0; i < codes.Count; i++)
			{
				uint glyph = GetMapping()[codes[i]];
				int last = values.Count - 3;
				if (last >= 0 && values[last + 1] + 1 == codes[i] && values[last + 2] + (codes[i] - values[last]) == glyph)
					values[last + 1] = codes[i];
				else
					values.AddRange(new uint[] { codes[i], codes[i], glyph });
			}
			groups = values.ToArray();
			subtableLength = (uint)(16 + groups.Length * 4);
		}
	}
}
