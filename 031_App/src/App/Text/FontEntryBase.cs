namespace App.Text
{
	/// <summary>
	/// A table of a TrueType/OpenType font program (an entry of the table directory).
	/// </summary>
	internal class FontEntryBase
	{
		private FontStream stream;

		private string tag;

		private GlyphSource source;

		private uint offset;

		private uint length;

		private bool loaded;

		private bool changed;

		internal FontEntryBase(FontStream source, string tableTag, GlyphSource glyphSource)
		{
			stream = source;
			tag = tableTag;
			this.source = glyphSource;
		}

		/// <summary>The stream of the font program.</summary>
		internal FontStream GetStream()
		{
			return stream;
		}

		internal string GetTag()
		{
			return tag;
		}

		internal uint GetOffset()
		{
			return offset;
		}

		internal void SetLocation(uint tableOffset, uint tableLength)
		{
			offset = tableOffset;
			length = tableLength;
		}

		/// <summary>The length of the table in the font program.</summary>
		internal uint GetTableLength()
		{
			return length;
		}

		/// <summary>Marks the table as read.</summary>
		internal void MarkLoaded()
		{
			loaded = true;
		}

		/// <summary>Marks the table as changed.</summary>
		internal void MarkChanged()
		{
			changed = true;
		}

		internal bool IsChanged()
		{
			return changed;
		}

		internal virtual uint GetLength()
		{
			return length;
		}

		/// <summary>The size of the table data to write.</summary>
		internal virtual uint GetDataSize()
		{
			return GetLength();
		}

		internal virtual void LoadSubset(uint count)
		{
		}

		/// <summary>Writes the table data (an unchanged table is copied).</summary>
		internal virtual void WriteOffsets(FontStreamWriter writer)
		{
			writer.WriteBytes(stream.GetData(), (int)offset, (int)length);
		}
	}
}
