namespace App.Text
{
	/// <summary>
	/// Format 0 of the 'cmap' table: one glyph index byte for each of the 256 codes
	/// (OpenType specification, "cmap", format 0).
	/// </summary>
	internal partial class ByteEncodingSubtable
	{
		internal override void ReadData()
		{
			FontStream stream = GetStream();
			SetLength(stream.ReadUInt16());
			SetLanguage(stream.ReadUInt16());
			for (uint code = 0; code < 256; code++)
			{
				byte glyph = stream.ReadByte();
				if (glyph != 0)
					GetMapping()[code] = glyph;
			}
		}
	}
}
