using System.Collections.Generic;
using System.Drawing.Drawing2D;

namespace App.Text
{
	/// <summary>
	/// A TrueType font program: its glyphs and metrics.
	/// </summary>
	internal partial class FontProgramData : FontProgram
	{
		private GlyphSource source;

		private HeadTable head;

		private HheaTable hhea;

		private MaximumProfileTable maxp;

		private HintProgram hmtx;

		private GlyphOffsetTable loca;

		private LocaTable glyf;

		private FontProgramDescriptor glyphTable;

		internal FontProgramData(byte[] data)
		{
			source = new GlyphSource(data);
			head = (HeadTable)source.GetTable("head");
			head.Read();
			hhea = (HheaTable)source.GetTable("hhea");
			hhea.Read();
			maxp = (MaximumProfileTable)source.GetTable("maxp");
			maxp.Read();
			int glyphCount = maxp.GetGlyphCount();
			hmtx = (HintProgram)source.GetTable("hmtx");
			hmtx.Read(hhea.GetMetricCount(), glyphCount);
			loca = (GlyphOffsetTable)source.GetTable("loca");
			source.GetStream().SetPosition(loca.GetOffset());
			loca.ReadOffsets(glyphCount, head.GetIndexToLocFormat());
			glyf = (LocaTable)source.GetTable("glyf");
			glyf.Read(loca, hmtx, (ushort)(maxp.GetMaxComponentDepth() + 1), new GlyphInfo((ushort)glyphCount, 0, 0));
			glyphTable = new FontProgramDescriptor(this);
		}

		/// <summary>
		/// Returns the glyph index of a character code from the best 'cmap' subtable: format 12 of Windows
		/// UCS-4 (3, 10) or Unicode (0, x); format 4 of Windows Unicode BMP (3, 1) or Unicode (0, x); format 4 of
		/// Windows Symbol (3, 0) (codes F000-F0FF); format 0 or 6 of Macintosh Roman (1, 0). 0 is .notdef.
		/// </summary>
		internal uint GetGlyphIndex(uint unicode)
		{
			if (unicodeMap == null)
			{
				unicodeMap = new Dictionary<uint, uint>();
				FontEntryBase cmap = source.FindTable("cmap");
				if (cmap != null)
				{
					FontStream stream = source.GetStream();
					stream.SetPosition(cmap.GetOffset() + 2);
					int count = stream.ReadUInt16();
					CMapSubtable best = null;
					int bestRank = 0;
					for (int i = 0; i < count; i++)
					{
						stream.SetPosition(cmap.GetOffset() + 4 + (uint)i * 8);
						ushort platform = stream.ReadUInt16();
						ushort encoding = stream.ReadUInt16();
						uint offset = cmap.GetOffset() + stream.ReadUInt32();
						stream.SetPosition(offset);
						ushort format = stream.ReadUInt16();
						bool isUnicode = platform == 0 || platform == 3 && (encoding == 1 || encoding == 10);
						int rank = 0;
						if (format == 12 && isUnicode)
							rank = 4;
						else if (format == 4 && isUnicode)
							rank = 3;
						else if (format == 4 && platform == 3 && encoding == 0)
							rank = 2;
						else if ((format == 0 || format == 6) && platform == 1 && encoding == 0)
							rank = 1;
						if (rank <= bestRank)
							continue;
						bestRank = rank;
						if (format == 12)
							best = new SegmentedCMapSubtable(stream, offset);
						else if (format == 4)
							best = new SegmentCMapSubtable(stream, offset);
						else if (format == 6)
							best = new TrimmedCMapSubtable(stream, offset);
						else
							best = new ByteEncodingSubtable(stream, offset);
					}
					if (best != null)
					{
						best.Read();
						unicodeMap = best.GetMapping();
					}
				}
			}
			uint glyphIndex;
			unicodeMap.TryGetValue(unicode, out glyphIndex);
			return glyphIndex;
		}

		private Dictionary<uint, uint> unicodeMap;

		/// <summary>The Unicode character to glyph index map of the font program.</summary>
		internal Dictionary<uint, uint> GetUnicodeMap()
		{
			GetGlyphIndex(0);
			return unicodeMap;
		}

		/// <summary>The bounding box of all glyphs (font units): xMin, yMin, xMax, yMax.</summary>
		internal short[] GetBoundingBox()
		{
			return head.GetBoundingBox();
		}

		internal short GetAscender()
		{
			return hhea.GetAscender();
		}

		internal short GetDescender()
		{
			return hhea.GetDescender();
		}

		/// <summary>The italic angle of the 'post' table (degrees), or 0.</summary>
		internal float GetItalicAngle()
		{
			FontEntryBase post = source.FindTable("post");
			if (post == null || post.GetTableLength() < 8)
				return 0;
			FontStream stream = source.GetStream();
			stream.SetPosition(post.GetOffset() + 4);
			return (int)stream.ReadUInt32() / 65536f;
		}

		/// <summary>
		/// The PostScript name of the 'name' table (name ID 6; Windows Unicode or Macintosh Roman record), or null.
		/// </summary>
		internal string GetPostScriptName()
		{
			FontEntryBase name = source.FindTable("name");
			if (name == null)
				return null;
			FontStream stream = source.GetStream();
			stream.SetPosition(name.GetOffset() + 2);
			int count = stream.ReadUInt16();
			uint storage = name.GetOffset() + stream.ReadUInt16();
			for (int i = 0; i < count; i++)
			{
				stream.SetPosition(name.GetOffset() + 6 + (uint)i * 12);
				ushort platform = stream.ReadUInt16();
				ushort encoding = stream.ReadUInt16();
				stream.ReadUInt16();
				ushort nameId = stream.ReadUInt16();
				ushort length = stream.ReadUInt16();
				ushort offset = stream.ReadUInt16();
				if (nameId != 6 || storage + offset + length > stream.GetLength())
					continue;
				if (platform == 3 && encoding == 1)
					return System.Text.Encoding.BigEndianUnicode.GetString(stream.GetData(), (int)(storage + offset), length);
				if (platform == 1 && encoding == 0)
					return System.Text.Encoding.ASCII.GetString(stream.GetData(), (int)(storage + offset), length);
			}
			return null;
		}

		internal FontProgramDescriptor GetGlyphTable()
		{
			return glyphTable;
		}

		internal int GetGlyphCount()
		{
			return maxp.GetGlyphCount();
		}

		internal ushort GetUnitsPerEm()
		{
			return head.GetUnitsPerEm();
		}

		internal ushort GetAdvanceWidth(int glyphIndex)
		{
			return hmtx.GetAdvanceWidth(glyphIndex);
		}

		/// <summary>Returns the outline of a glyph in font units.</summary>
		internal GraphicsPath GetGlyphPath(int glyphIndex)
		{
			return glyf.GetGlyphs()[glyphIndex].GetPath();
		}

		/// <summary>
		/// Keeps the listed glyphs (old glyph indices, -1 = empty glyph) in the new order;
		/// the components of composite glyphs are added after them.
		/// </summary>
		internal void Subset(List<int> glyphIds)
		{
			List<int> ids = new List<int>(glyphIds);
			glyf.AddComponents(ids);
			short indexToLocFormat;
			loca.BuildOffsets(ids, out indexToLocFormat);
			head.SetIndexToLocFormat(indexToLocFormat);
			glyf.Subset(ids);
			hmtx.Subset(ids);
			hhea.SetMetricCount((ushort)ids.Count);
			maxp.SetGlyphCount((ushort)ids.Count);
		}

		/// <summary>
		/// Returns the bytes of the font program; a subset keeps only the tables a PDF reader uses
		/// (PDF 32000-1, 9.9 "Embedded Font Programs").
		/// </summary>
		internal byte[] GetBytes(bool allTables)
		{
			if (!maxp.IsChanged())
				return (byte[])source.GetStream().GetData().Clone();
			List<FontEntryBase> written = new List<FontEntryBase>();
			foreach (FontEntryBase table in source.GetTables())
			{
				if (allTables || System.Array.IndexOf(SubsetTableTags, source.GetTag(table)) >= 0)
					written.Add(table);
			}
			return source.WriteTables(written);
		}

		private static readonly string[] SubsetTableTags = { "head", "hhea", "maxp", "hmtx", "loca", "glyf", "cvt ", "fpgm", "prep", "OS/2", "name" };
	}
}
