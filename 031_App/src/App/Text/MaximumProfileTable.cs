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
			FontStream stream = iys();
			stream.izr(GetOffset());
			uint version = stream.zix();
			glyphCount = stream.izr();
			if (version >= 0x00010000 && izd() >= 32)
			{
				stream.izr(GetOffset() + 30);
				maxComponentDepth = stream.izr();
			}
			iza();
		}

		internal ushort GetGlyphCount()
		{
			return glyphCount;
		}

		internal void SetGlyphCount(ushort value)
		{
			glyphCount = value;
			izc();
		}

		internal ushort GetMaxComponentDepth()
		{
			return maxComponentDepth;
		}

		internal override void WriteOffsets(FontStreamWriter writer)
		{
			byte[] data = iys().izo();
			writer.jae(data, (int)GetOffset(), 4);
			writer.jai(glyphCount);
			writer.jae(data, (int)GetOffset() + 6, (int)izd() - 6);
		}
	}
}
