using System.Collections.Generic;

namespace App.Text
{
	/// <summary>
	/// The members of a 'cmap' subtable that its formats share
	/// (OpenType specification, "cmap - Character to Glyph Index Mapping Table").
	/// </summary>
	internal abstract partial class CMapSubtable
	{
		/// <summary>Reads the subtable after its format field.</summary>
		internal void Read()
		{
			stream.SetPosition(offset + 2);
			ReadData();
		}

		/// <summary>Reads the data of the subtable format.</summary>
		internal virtual void ReadData()
		{
		}

		internal virtual uint GetLength()
		{
			return length;
		}

		/// <summary>Gets the language of the subtable.</summary>
		internal virtual bool GetGlyphIndex(out uint glyphIndex)
		{
			glyphIndex = language;
			return true;
		}

		internal virtual void Serialize(FontStreamWriter writer)
		{
		}

		/// <summary>The stream of the font program.</summary>
		internal FontStream GetStream()
		{
			return stream;
		}

		/// <summary>Sets the language.</summary>
		internal void SetLanguage(uint value)
		{
			language = value;
		}

		/// <summary>The language.</summary>
		internal uint GetLanguage()
		{
			return language;
		}

		/// <summary>The character code to glyph index mapping.</summary>
		internal Dictionary<uint, uint> GetMapping()
		{
			return mapping;
		}
	}
}
