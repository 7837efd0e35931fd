using System;
using System.Collections.Generic;
using System.IO;

namespace App.Text
{
	/// <summary>
	/// A TrueType/OpenType font program: its table directory and tables
	/// (OpenType specification, "Organization of an OpenType font").
	/// </summary>
	internal class GlyphSource
	{
		private FontStream stream;

		private uint sfntVersion;

		private List<FontEntryBase> tables = new List<FontEntryBase>();

		// the tags of the table directory (the tables' own tag texts are hidden)
		private Dictionary<FontEntryBase, string> tags = new Dictionary<FontEntryBase, string>();

		internal GlyphSource(byte[] data)
		{
			stream = new FontStream(data);
			sfntVersion = stream.ReadUInt32();
			int numTables = stream.ReadUInt16();
			stream.SetPosition(12u);
			for (int i = 0; i < numTables; i++)
			{
				uint tagValue = stream.ReadUInt32();
				stream.ReadUInt32();
				uint offset = stream.ReadUInt32();
				uint length = stream.ReadUInt32();
				string tag = new string(new char[] { (char)(tagValue >> 24), (char)((tagValue >> 16) & 0xFF), (char)((tagValue >> 8) & 0xFF), (char)(tagValue & 0xFF) });
				if ((ulong)offset + length > stream.GetLength())
					throw new FontProgramException(tag);
				FontEntryBase table = CreateTable(tag);
				table.SetLocation(offset, length);
				tables.Add(table);
				tags[table] = tag;
			}
		}

		internal FontStream GetStream()
		{
			return stream;
		}

		/// <summary>
		/// Creates the table object of a table tag; tables this reader does not interpret are kept as bytes.
		/// </summary>
		private FontEntryBase CreateTable(string tag)
		{
			switch (tag)
			{
				case "head":
					return new HeadTable(stream, this);
				case "hhea":
					return new HheaTable(stream, this);
				case "hmtx":
					return new HintProgram(stream, this);
				case "loca":
					return new GlyphOffsetTable(stream, this);
				case "maxp":
					return new MaximumProfileTable(stream, this);
				case "glyf":
					return new LocaTable(stream, this);
			}
			return new FontEntryBase(stream, tag, this);
		}

		internal FontEntryBase FindTable(string tag)
		{
			foreach (FontEntryBase table in tables)
			{
				if (tags[table] == tag)
					return table;
			}
			return null;
		}

		/// <summary>
		/// Returns a table with the table tag, or throws when the font program has none.
		/// </summary>
		internal FontEntryBase GetTable(string tag)
		{
			FontEntryBase table = FindTable(tag);
			if (table == null)
				throw new FontProgramException(tag);
			return table;
		}

		internal string GetTag(FontEntryBase table)
		{
			return tags[table];
		}

		internal List<FontEntryBase> GetTables()
		{
			return tables;
		}

		/// <summary>
		/// Writes the font program: the table directory and the listed tables.
		/// </summary>
		internal byte[] WriteTables(List<FontEntryBase> written)
		{
			written.Sort((a, b) => string.CompareOrdinal(tags[a], tags[b]));
			byte[][] datas = new byte[written.Count][];
			for (int i = 0; i < written.Count; i++)
			{
				using (MemoryStream tableStream = new MemoryStream())
				{
					written[i].WriteOffsets(new FontStreamWriter(tableStream));
					datas[i] = tableStream.ToArray();
				}
			}
			using (MemoryStream output = new MemoryStream())
			{
				FontStreamWriter writer = new FontStreamWriter(output);
				ushort numTables = (ushort)written.Count;
				ushort entrySelector = 0;
				while ((2 << entrySelector) <= numTables)
					entrySelector++;
				ushort searchRange = (ushort)((1 << entrySelector) * 16);
				writer.Write(sfntVersion);
				writer.Write(numTables);
				writer.Write(searchRange);
				writer.Write(entrySelector);
				writer.Write((ushort)(numTables * 16 - searchRange));
				uint offset = (uint)(12 + 16 * numTables);
				for (int i = 0; i < written.Count; i++)
				{
					string tag = tags[written[i]];
					writer.Write((uint)((tag[0] << 24) | (tag[1] << 16) | (tag[2] << 8) | tag[3]));
					writer.Write(CalcChecksum(datas[i]));
					writer.Write(offset);
					writer.Write((uint)datas[i].Length);
					offset += (uint)((datas[i].Length + 3) & ~3);
				}
				for (int i = 0; i < written.Count; i++)
				{
					writer.WriteBytes(datas[i], 0, datas[i].Length);
					for (int pad = datas[i].Length; (pad & 3) != 0; pad++)
						output.WriteByte(0);
				}
				return output.ToArray();
			}
		}

		private static uint CalcChecksum(byte[] data)
		{
			uint sum = 0;
			for (int i = 0; i < data.Length; i += 4)
			{
				uint value = 0;
				for (int j = 0; j < 4; j++)
					value = (value << 8) | (i + j < data.Length ? data[i + j] : 0u);
				sum += value;
			}
			return sum;
		}
	}
}
