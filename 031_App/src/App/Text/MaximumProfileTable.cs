namespace App.Text
{
	/// <summary>
	/// The 'maxp' table: the number of glyphs and the limits of the font
	/// (OpenType specification, "maxp - Maximum Profile").
	/// </summary>
	internal class MaximumProfileTable : FontEntryBase
	{
		private ushort glyphCount;

		private ushort maxComponentDepth;

		internal MaximumProfileTable(FontStream source, GlyphSource glyphSource)
			: base(source, "maxp", glyphSource)
		{
		}

		internal void Read()
		{
			FontStream stream = GetStream();
			stream.SetPosition(GetOffset());
			uint version = stream.ReadUInt32();
			glyphCount = stream.ReadUInt16();
			// A version 0.5 table holds only the version and the glyph count; maxComponentDepth
			// exists only in version 1.0 tables, at bytes 30-31, so the table must be at least 32
			// bytes long.
			if (version >= 0x00010000 && GetTableLength() >= 32)
			{
				stream.SetPosition(GetOffset() + 30);
				maxComponentDepth = stream.ReadUInt16();
			}
			MarkLoaded();
		}

		internal ushort GetGlyphCount()
		{
			return glyphCount;
		}

		internal void SetGlyphCount(ushort value)
		{
			glyphCount = value;
			MarkChanged();
		}

		internal ushort GetMaxComponentDepth()
		{
			return maxComponentDepth;
		}

		internal override void WriteOffsets(FontStreamWriter writer)
		{
			byte[] data = GetStream().GetData();
			writer.WriteBytes(data, (int)GetOffset(), 4);
			writer.Write(glyphCount);
			// Only the glyph count at bytes 4-5 is rewritten; the version and every byte from
			// offset 6 to the end of the table are copied unchanged.
			writer.WriteBytes(data, (int)GetOffset() + 6, (int)GetTableLength() - 6);
		}
	}
}
