/*
 * Builds one cmap subtable for a font. BuildSubtable checks the platform and encoding pair and
 * collects a glyph id for each glyph key. MapCodes then turns glyph names into character codes,
 * using the custom encoding first and a platform lookup second. The language comes from the font's
 * existing cmap table, and CreateSubtable picks the format from the widths and contiguity of the
 * resulting codes.
 */
using System;
using System.Collections.Generic;

namespace App.Text
{
	internal class CMapBuilder
	{
		private FontDescriptor font;

		private FontFormat format;

		private Dictionary<uint, string> customEncoding;

		internal CMapBuilder(FontDescriptor fontDescriptor, FontFormat fontFormat, Dictionary<uint, string> encoding)
		{
			if (fontDescriptor == null)
			{
				throw new ArgumentNullException(StringTable.DecodeText366());
			}
			font = fontDescriptor;
			format = fontFormat;
			customEncoding = encoding;
		}

		internal CMapResult BuildSubtable(PlatformId platform, ushort encoding)
		{
			// Only Windows with encoding 1 and Macintosh with encoding 0 pass; Windows with 0, for
			// example, throws before any work is done.
			if ((platform != PlatformId.Windows || encoding != 1) && (platform != PlatformId.Macintosh || encoding != 0))
			{
				throw new ArgumentException(string.Format(StringTable.DecodeText365(), platform, encoding));
			}
			Dictionary<ulong, uint> glyphIds = GetGlyphIds(((FontProgramBase)font).inc());
			Dictionary<uint, uint> codeToGlyph;
			try
			{
				codeToGlyph = MapCodes(font, format, glyphIds, customEncoding, platform, encoding);
			}
			catch (NamedGroup)
			{
				throw;
			}
			try
			{
				CMapTable cmapTable = ((FontProgramDescriptor)font.ikw().__nc06db9ea536119af313882fe()).ilz();
				// The language is copied from the first entry returned by iob(), so that list must
				// hold at least one entry.
				ushort language = (ushort)cmapTable.iob()[0].iom().GetLanguage();
				CMapSubtable subtable = CreateSubtable(language, codeToGlyph);
				return new CMapResult(platform, encoding, subtable);
			}
			catch (NamedGroup)
			{
				throw;
			}
		}

		/// <summary>
		/// The format follows the widest code and the widest glyph id. All values within 0..255
		/// give a byte table. Any 16-bit value gives a trimmed table for one unbroken run of codes,
		/// or a segment table for several runs. 32-bit values give a segmented table. For example,
		/// {65→36, 66→37} gives a byte table and {65→300, 70→301} gives a segment table.
		/// </summary>
		private CMapSubtable CreateSubtable(ushort language, Dictionary<uint, uint> codeToGlyph)
		{
			GetBitWidth(codeToGlyph.Keys, out int codeWidth);
			GetBitWidth(codeToGlyph.Values, out int glyphWidth);
			List<uint> codes = new List<uint>(codeToGlyph.Keys);
			codes.Sort();
			// An empty map also lands here, because GetBitWidth reports 8 for no values; all 256
			// entries then map to glyph 0.
			if (codeWidth == 8 && glyphWidth == 8)
			{
				return new ByteEncodingSubtable(language, ExpandToByteRange(codeToGlyph));
			}
			if (codeWidth == 16 || glyphWidth == 16)
			{
				uint rangeCount = CountRanges(codes);
				if (rangeCount == 1)
				{
					return new TrimmedCMapSubtable(language, codeToGlyph);
				}
				if (rangeCount > 1)
				{
					return new SegmentCMapSubtable(language, codeToGlyph);
				}
			}
			if (codeWidth == 32 || glyphWidth == 32)
			{
				return new SegmentedCMapSubtable(language, codeToGlyph);
			}
			throw new NamedGroup(string.Format(StringTable.DecodeText364(), codeWidth));
		}

		/// <summary>
		/// Reports the width class of the largest value: 8 up to 255, 16 up to 65535, otherwise 32,
		/// and 8 when there are no values. For {10, 300} the result is 16.
		/// </summary>
		private void GetBitWidth(IEnumerable<uint> values, out int maxWidth)
		{
			int minWidth = 100;
			maxWidth = 0;
			foreach (uint value in values)
			{
				if (value <= 255)
				{
					if (minWidth > 8)
					{
						minWidth = 8;
					}
					if (maxWidth < 8)
					{
						maxWidth = 8;
					}
				}
				else if (value <= 65535)
				{
					if (minWidth > 16)
					{
						minWidth = 16;
					}
					if (maxWidth < 16)
					{
						maxWidth = 16;
					}
				}
				else
				{
					if (minWidth > 32)
					{
						minWidth = 32;
					}
					if (maxWidth < 32)
					{
						maxWidth = 32;
					}
				}
			}
			if (minWidth == 100 && maxWidth == 0)
			{
				minWidth = (maxWidth = 8);
			}
		}

		/// <summary>
		/// Counts runs of consecutive values in an ascending list, so [1, 2, 3, 7, 8] gives 2. An
		/// empty list throws.
		/// </summary>
		private uint CountRanges(List<uint> codes)
		{
			if (codes.Count == 0)
			{
				throw new InvalidOperationException(StringTable.DecodeText363());
			}
			uint result = 1u;
			uint previous = codes[0];
			for (int i = 1; i < codes.Count; i++)
			{
				if (codes[i] - previous > 1)
				{
					result++;
				}
				previous = codes[i];
			}
			return result;
		}

		/// <summary>
		/// Builds the code-to-glyph map. A symbolic font on Macintosh encoding 0 uses its glyph
		/// keys directly as codes, unless it is Type1 or Type1C with glyph names. Otherwise each
		/// glyph name whose key has a glyph id is resolved to a code.
		/// </summary>
		private Dictionary<uint, uint> MapCodes(FontDescriptor fontDescriptor, FontFormat fontFormat, Dictionary<ulong, uint> glyphIds, Dictionary<uint, string> encoding, PlatformId platform, ushort encodingId)
		{
			Dictionary<uint, string> glyphNames = fontDescriptor.__n2f0fd1e89b8de1d57292742e();
			// Without glyph names, only the Macintosh platform or encoding 0 continues, so that it
			// can reach the symbolic path. Windows encoding 1 throws here.
			if (glyphNames == null && platform != PlatformId.Macintosh && encodingId != 0)
			{
				throw new NamedGroup(StringTable.DecodeText360());
			}
			bool isSymbolic = false;
			if (fontDescriptor.inb().__ndbc1b4c900ffe48d575b5da5() != null)
			{
				isSymbolic = ((fontDescriptor.inb().__ndbc1b4c900ffe48d575b5da5().__ndbc1b4c900ffe48d575b5da5() & FontFlags.Symbolic) != 0);
			}
			Dictionary<uint, uint> result = new Dictionary<uint, uint>();
			// Keys are narrowed from ulong to uint here, so a key above uint.MaxValue keeps only
			// its low 32 bits.
			if (isSymbolic && platform == PlatformId.Macintosh && encodingId == 0 && (((fontFormat != FontFormat.Type1 && fontFormat != FontFormat.Type1C) || glyphNames == null)))
			{
				foreach (KeyValuePair<ulong, uint> item in glyphIds)
				{
					result.Add((uint)item.Key, item.Value);
				}
				return result;
			}
			if (glyphNames == null)
			{
				throw new NamedGroup(StringTable.DecodeText360());
			}
			foreach (KeyValuePair<uint, string> entry in glyphNames)
			{
				uint code = 0u;
				bool found = false;
				if (!glyphIds.ContainsKey(entry.Key))
				{
					continue;
				}
				if (encoding != null)
				{
					code = FindCode(encoding, entry.Value, ref found);
				}
				if (!found)
				{
					if (platform == PlatformId.Windows && encodingId == 1)
					{
						code = GetUnicodeFromGlyphName(entry.Value, ref found);
					}
					else if (platform == PlatformId.Macintosh && encodingId == 0)
					{
						found = GlyphCodeTables.GetNameToCodeTable().TryGetValue(entry.Value, out code);
					}
				}
				// Two names that resolve to the same code are accepted when they share a glyph id.
				// A different glyph id for a code already in use throws, naming the glyph, the
				// code, both ids and the font.
				if (found)
				{
					if (!result.ContainsKey(code))
					{
						result.Add(code, glyphIds[entry.Key]);
					}
					else if (result[code] != glyphIds[entry.Key])
					{
						string format = StringTable.DecodeText361();
						object[] args = new object[5]
						{
							entry.Value,
							code,
							null,
							null,
							null
						};
						args[2] = result[code];
						args[3] = glyphIds[entry.Key];
						args[4] = fontDescriptor.inb().FontName;
						throw new NamedGroup(string.Format(format, args));
					}
					continue;
				}
				// An unresolved name that HasGlyphName finds is skipped. If HasGlyphName does not
				// find it either, Windows encoding 1 uses the glyph key itself as the code, and
				// any other pair throws.
				found = HasGlyphName(fontDescriptor, entry.Value);
				if (!found)
				{
					if (platform != PlatformId.Windows || encodingId != 1)
					{
						string format2 = StringTable.DecodeText362();
						object[] args2 = new object[4]
						{
							fontDescriptor.inb().FontName,
							entry.Key,
							entry.Value,
							null
						};
						args2[3] = glyphIds[entry.Key];
						throw new NamedGroup(string.Format(format2, args2));
					}
					result.Add(entry.Key, glyphIds[entry.Key]);
				}
			}
			return result;
		}

		/// <summary>
		/// Looks the name up in the kyw() table first. Failing that, a name of at least four
		/// characters that starts with the DecodeText359 prefix is parsed as hexadecimal from index
		/// 3, so a remainder of 0041 gives 65. A failed parse returns 0 with found false.
		/// </summary>
		private uint GetUnicodeFromGlyphName(string glyphName, ref bool found)
		{
			uint value = 0u;
			found = false;
			if (!GlyphTable.kyw().TryGetValue(glyphName, out value))
			{
				if (glyphName.Length >= 4 && glyphName.StartsWith(StringTable.DecodeText359()) && uint.TryParse(glyphName.Substring(3), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out value))
				{
					found = true;
				}
			}
			else
			{
				found = true;
			}
			return value;
		}

		/// <summary>
		/// Reverse lookup that scans the encoding and returns the first code, in enumeration order,
		/// whose name matches.
		/// </summary>
		private uint FindCode(Dictionary<uint, string> encoding, string glyphName, ref bool found)
		{
			foreach (KeyValuePair<uint, string> item in encoding)
			{
				if (item.Value == glyphName)
				{
					found = true;
					return item.Key;
				}
			}
			found = false;
			return 0u;
		}

		private Dictionary<ulong, uint> GetGlyphIds(Dictionary<ulong, PathItem> glyphs)
		{
			Dictionary<ulong, uint> result = new Dictionary<ulong, uint>();
			foreach (ulong key in glyphs.Keys)
			{
				result.Add(key, glyphs[key].GetId());
			}
			return result;
		}

		/// <summary>
		/// Always returns exactly 256 entries for codes 0..255, with glyph 0 for any code absent
		/// from the map.
		/// </summary>
		private Dictionary<uint, uint> ExpandToByteRange(Dictionary<uint, uint> codeToGlyph)
		{
			Dictionary<uint, uint> result = new Dictionary<uint, uint>();
			for (int i = 0; i < 256; i++)
			{
				if (!codeToGlyph.ContainsKey((uint)i))
				{
					result.Add((uint)i, 0u);
				}
				else
				{
					result.Add((uint)i, codeToGlyph[(uint)i]);
				}
			}
			return result;
		}

		/// <summary>
		/// Returns true only when the name table and the dictionary from ozj() both exist and
		/// contain the name.
		/// </summary>
		private bool HasGlyphName(FontDescriptor fontDescriptor, string glyphName)
		{
			FontNameTable nameTable = ((FontProgramDescriptor)fontDescriptor.ikw().__nc06db9ea536119af313882fe()).ilz();
			if (nameTable != null)
			{
				Dictionary<string, uint> names = nameTable.ozj();
				if (names != null && names.TryGetValue(glyphName, out uint _))
				{
					return true;
				}
			}
			return false;
		}
	}
}
