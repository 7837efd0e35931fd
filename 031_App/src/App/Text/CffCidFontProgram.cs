using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Text;

namespace App.Text
{
	/// <summary>
	/// A Compact Font Format font program (Adobe Technical Note #5176, "The Compact Font Format
	/// Specification"; charstrings: Technical Note #5177, "The Type 2 Charstring Format").
	/// </summary>
	internal partial class CffCidFontProgram : FontProgram
	{
		private string fontName;

		private byte[][] charStrings;

		private byte[] data;

		private byte[][] names;

		private byte[] topDict;

		private byte[][] strings;

		private byte[][] globalSubrs;

		// SID (name-keyed) or CID (CID-keyed) of each glyph
		private ushort[] charset;

		// the font DICTs with their Private DICTs and local Subrs: one, or the FDArray of a CID-keyed font
		private byte[][] fontDicts;

		private byte[][] privateDicts;

		private byte[][][] localSubrs;

		// the font DICT of each glyph (CID-keyed fonts)
		private byte[] fdSelect;

		private bool isCidKeyed;

		/// <summary>
		/// Reads the first font of a CFF font program.
		/// </summary>
		internal CffCidFontProgram(byte[] data)
		{
			// Major version must be 1. data[2] is the header size, where the Name INDEX starts.
			if (data.Length < 4 || data[0] != 1)
				throw new FontProgramException();
			this.data = data;
			int position = data[2];
			// The Name, Top DICT, String and Global Subr INDEXes follow one another in this order.
			// Each read advances position to the next.
			names = ReadIndex(data, ref position);
			byte[][] topDicts = ReadIndex(data, ref position);
			if (names.Length == 0 || topDicts.Length == 0)
				throw new FontProgramException();
			strings = ReadIndex(data, ref position);
			globalSubrs = ReadIndex(data, ref position);
			fontName = Encoding.ASCII.GetString(names[0]);
			topDict = topDicts[0];
			Dictionary<int, List<double>> top = ReadDict(topDict);
			List<double> charStringsOffset;
			// Operator 17 (CharStrings offset) is required. Without it there are no glyphs.
			if (!top.TryGetValue(17, out charStringsOffset))
				throw new FontProgramException(fontName);
			position = (int)charStringsOffset[0];
			charStrings = ReadIndex(data, ref position);
			// Operator 15 is the charset offset. If it is absent, offset 0 selects a predefined
			// charset.
			ReadCharset(top.ContainsKey(15) ? (int)top[15][0] : 0);
			// Two-byte operators 12 x are keyed as 1200 + x. 1230 (ROS) marks a CID-keyed font,
			// 1236 is FDArray and 1237 is FDSelect.
			isCidKeyed = top.ContainsKey(1230);
			if (isCidKeyed && top.ContainsKey(1236))
			{
				position = (int)top[1236][0];
				fontDicts = ReadIndex(data, ref position);
				// With no FDSelect (-1), every glyph keeps font DICT 0.
				ReadFdSelect(top.ContainsKey(1237) ? (int)top[1237][0] : -1);
			}
			else
			{
				// A name-keyed font carries its Private entry in the top DICT itself.
				fontDicts = new byte[][] { topDict };
			}
			privateDicts = new byte[fontDicts.Length][];
			localSubrs = new byte[fontDicts.Length][][];
			for (int i = 0; i < fontDicts.Length; i++)
			{
				List<double> privateEntry;
				// Operator 18 is Private, with operands size then offset. Without it the font DICT
				// gets an empty Private DICT and no local Subrs.
				if (!ReadDict(fontDicts[i]).TryGetValue(18, out privateEntry) || privateEntry.Count < 2)
				{
					privateDicts[i] = new byte[0];
					localSubrs[i] = new byte[0][];
					continue;
				}
				int size = (int)privateEntry[0];
				int offset = (int)privateEntry[1];
				if (offset < 0 || size < 0 || offset + size > data.Length)
					throw new FontProgramException(fontName);
				privateDicts[i] = new byte[size];
				Array.Copy(data, offset, privateDicts[i], 0, size);
				List<double> subrs;
				if (ReadDict(privateDicts[i]).TryGetValue(19, out subrs))
				{
					// The Subrs (19) offset is relative to the start of the Private DICT.
					position = offset + (int)subrs[0];
					localSubrs[i] = ReadIndex(data, ref position);
				}
				else
					localSubrs[i] = new byte[0][];
			}
		}

		private void ReadCharset(int offset)
		{
			charset = new ushort[charStrings.Length];
			// Offsets 0 to 2 name predefined charsets. Here the glyph index itself is used as the
			// SID.
			if (offset <= 2)
			{
				// predefined charsets: the glyph index is the SID
				for (int i = 0; i < charset.Length; i++)
					charset[i] = (ushort)i;
				return;
			}
			int format = data[offset++];
			// Glyph 0 (.notdef) is never listed, so filling starts at 1.
			int glyph = 1;
			while (glyph < charset.Length)
			{
				int first = (data[offset] << 8) | data[offset + 1];
				offset += 2;
				if (format == 0)
				{
					charset[glyph++] = (ushort)first;
					continue;
				}
				// nLeft is one byte in format 1 and two in format 2. The high byte is read first
				// because C# evaluates left to right. A range covers first..first+left, e.g. first
				// 100, left 2 gives 100, 101, 102.
				int left = format == 1 ? data[offset++] : (data[offset++] << 8) | data[offset++];
				for (int i = 0; i <= left && glyph < charset.Length; i++)
					charset[glyph++] = (ushort)(first + i);
			}
		}

		private void ReadFdSelect(int offset)
		{
			// Glyphs not covered by a range stay on font DICT 0.
			fdSelect = new byte[charStrings.Length];
			if (offset < 0)
				return;
			int format = data[offset++];
			if (format == 0)
			{
				Array.Copy(data, offset, fdSelect, 0, fdSelect.Length);
				return;
			}
			int rangeCount = (data[offset] << 8) | data[offset + 1];
			offset += 2;
			for (int i = 0; i < rangeCount; i++)
			{
				int first = (data[offset] << 8) | data[offset + 1];
				byte fd = data[offset + 2];
				int next = (data[offset + 3] << 8) | data[offset + 4];
				// A range is 3 bytes. Its end is the first glyph of the next range, or the
				// sentinel, read at offset + 3.
				offset += 3;
				for (int glyph = first; glyph < next && glyph < fdSelect.Length; glyph++)
					fdSelect[glyph] = fd;
			}
		}

		/// <summary>
		/// Writes a CFF font program of the listed glyphs (old glyph indices in the new order, -1 = empty glyph).
		/// A CID-keyed font gets CID i for glyph i; the global and local subroutines are kept whole.
		/// </summary>
		internal byte[] CreateSubset(List<int> glyphIds)
		{
			int count = glyphIds.Count;
			byte[][] glyphs = new byte[count][];
			ushort[] ids = new ushort[count];
			byte[] selects = new byte[count];
			for (int i = 0; i < count; i++)
			{
				int old = glyphIds[i];
				bool has = old >= 0 && old < charStrings.Length;
				// A missing glyph (-1 or out of range) becomes a charstring that is only endchar
				// (14).
				glyphs[i] = has ? charStrings[old] : new byte[] { 14 };
				// Name-keyed glyphs keep their SID, with 0 for a missing glyph.
				ids[i] = isCidKeyed ? (ushort)i : has ? charset[old] : (ushort)0;
				selects[i] = has && fdSelect != null ? fdSelect[old] : (byte)0;
			}

			// Version 1.0, header size 4, absolute offset size 4.
			byte[] header = { 1, 0, 4, 4 };
			byte[] nameIndex = WriteIndex(new byte[][] { names[0] });
			byte[] stringIndex = WriteIndex(strings);
			byte[] globalSubrIndex = WriteIndex(globalSubrs);
			MemoryStream charsetData = new MemoryStream();
			// Charset format 0 lists every glyph except glyph 0.
			charsetData.WriteByte(0);
			for (int i = 1; i < count; i++)
			{
				charsetData.WriteByte((byte)(ids[i] >> 8));
				charsetData.WriteByte((byte)ids[i]);
			}
			byte[] fdSelectData = null;
			if (fdSelect != null)
			{
				// FDSelect format 0: a format byte 0, then one font DICT index per glyph.
				fdSelectData = new byte[count + 1];
				Array.Copy(selects, 0, fdSelectData, 1, count);
			}
			byte[] charStringsIndex = WriteIndex(glyphs);

			// Private DICTs with their Subrs right after them
			byte[][] privates = new byte[privateDicts.Length][];
			byte[][] subrIndexes = new byte[privateDicts.Length][];
			for (int i = 0; i < privateDicts.Length; i++)
			{
				// The old Subrs entry is dropped and rewritten so the Subrs INDEX sits right after
				// this dict.
				MemoryStream dict = CopyDict(privateDicts[i], 19);
				if (localSubrs[i].Length > 0)
				{
					// The new operand is 5 bytes plus the 1-byte operator, so Length + 6 is the
					// end of the finished dict. Example: 20 copied bytes give offset 26.
					WriteLongInt(dict, (int)dict.Length + 6);
					dict.WriteByte(19);
				}
				privates[i] = dict.ToArray();
				subrIndexes[i] = localSubrs[i].Length > 0 ? WriteIndex(localSubrs[i]) : new byte[0];
			}

			int[] privateOffsets = new int[privates.Length];
			// All offsets in the top DICT are 5-byte integers, so a dry run with zeros gives the
			// final INDEX length.
			int topDictIndexLength = WriteIndex(new byte[][] { WriteSubsetTopDict(0, 0, 0, 0, privates[0].Length, 0) }).Length;
			// Layout: header, Name, Top DICT, String, Global Subr, charset, FDSelect, CharStrings,
			// FDArray, then each Private DICT with its Subrs. This order must match the parts list
			// written below.
			int charsetOffset = header.Length + nameIndex.Length + topDictIndexLength + stringIndex.Length + globalSubrIndex.Length;
			int fdSelectOffset = charsetOffset + (int)charsetData.Length;
			int charStringsOffset = fdSelectOffset + (fdSelectData != null ? fdSelectData.Length : 0);
			int fdArrayOffset = charStringsOffset + charStringsIndex.Length;
			byte[] fdArrayIndex = null;
			int privateOffset = fdArrayOffset;
			// fdSelect is only set when an FDArray was read, so this also means an FDArray exists.
			if (isCidKeyed && fdSelect != null)
			{
				// Written once with zero offsets just to learn its length. The size is fixed, so
				// the rewrite after the offsets are known keeps it.
				fdArrayIndex = WriteIndex(WriteFontDicts(privates, privateOffsets));
				privateOffset += fdArrayIndex.Length;
			}
			for (int i = 0; i < privates.Length; i++)
			{
				privateOffsets[i] = privateOffset;
				privateOffset += privates[i].Length + subrIndexes[i].Length;
			}
			if (fdArrayIndex != null)
				fdArrayIndex = WriteIndex(WriteFontDicts(privates, privateOffsets));
			byte[] newTopDict = WriteSubsetTopDict(charsetOffset, fdSelectOffset, charStringsOffset, fdArrayOffset, privates[0].Length, privateOffsets[0]);

			using (MemoryStream output = new MemoryStream())
			{
				List<byte[]> parts = new List<byte[]> { header, nameIndex, WriteIndex(new byte[][] { newTopDict }), stringIndex, globalSubrIndex, charsetData.ToArray() };
				if (fdSelectData != null)
					parts.Add(fdSelectData);
				parts.Add(charStringsIndex);
				if (fdArrayIndex != null)
					parts.Add(fdArrayIndex);
				for (int i = 0; i < privates.Length; i++)
				{
					parts.Add(privates[i]);
					parts.Add(subrIndexes[i]);
				}
				foreach (byte[] part in parts)
					output.Write(part, 0, part.Length);
				return output.ToArray();
			}
		}

		private byte[][] WriteFontDicts(byte[][] privates, int[] privateOffsets)
		{
			byte[][] dicts = new byte[fontDicts.Length][];
			for (int i = 0; i < fontDicts.Length; i++)
			{
				// Replaces each Private entry with the new size and offset.
				MemoryStream dict = CopyDict(fontDicts[i], 18);
				WriteLongInt(dict, privates[i].Length);
				WriteLongInt(dict, privateOffsets[i]);
				dict.WriteByte(18);
				dicts[i] = dict.ToArray();
			}
			return dicts;
		}

		/// <summary>
		/// The top DICT of a subset: the entries of the font with new offsets (5-byte integers, so its size is fixed).
		/// </summary>
		private byte[] WriteSubsetTopDict(int charsetOffset, int fdSelectOffset, int charStringsOffset, int fdArrayOffset, int privateSize, int privateOffset)
		{
			// Drops charset, Encoding (16), CharStrings, Private, FDArray and FDSelect, then
			// rewrites the ones the subset needs.
			MemoryStream dict = CopyDict(topDict, 15, 16, 17, 18, 1236, 1237);
			WriteLongInt(dict, charsetOffset);
			dict.WriteByte(15);
			WriteLongInt(dict, charStringsOffset);
			dict.WriteByte(17);
			if (isCidKeyed && fdSelect != null)
			{
				WriteLongInt(dict, fdSelectOffset);
				// 12 37 is FDSelect; 12 36 is FDArray.
				dict.WriteByte(12);
				dict.WriteByte(37);
				WriteLongInt(dict, fdArrayOffset);
				dict.WriteByte(12);
				dict.WriteByte(36);
			}
			else
			{
				WriteLongInt(dict, privateSize);
				WriteLongInt(dict, privateOffset);
				dict.WriteByte(18);
			}
			return dict.ToArray();
		}

		/// <summary>Copies the entries of a DICT except those of the listed operators.</summary>
		private static MemoryStream CopyDict(byte[] dict, params int[] skipped)
		{
			MemoryStream result = new MemoryStream();
			int start = 0;
			int i = 0;
			while (i < dict.Length)
			{
				int b0 = dict[i];
				if (b0 <= 21)
				{
					int op = b0 == 12 ? 1200 + dict[i + 1] : b0;
					int end = b0 == 12 ? i + 2 : i + 1;
					if (Array.IndexOf(skipped, op) < 0)
						result.Write(dict, start, end - start);
					i = end;
					start = end;
				}
				else if (b0 == 28)
					i += 3;
				else if (b0 == 29)
					i += 5;
				else if (b0 == 30)
				{
					i++;
					// A real number ends at the first 0xF nibble, in either half of a byte.
					while (i < dict.Length && (dict[i] & 0xF) != 0xF && (dict[i] >> 4) != 0xF)
						i++;
					i++;
				}
				else if (b0 >= 247 && b0 <= 254)
					i += 2;
				else
					i++;
			}
			return result;
		}

		/// <summary>
		/// Returns the outline of a glyph in glyph space (Type 2 charstring program, Technical Note #5177).
		/// </summary>
		internal GraphicsPath GetGlyphPath(int glyphIndex)
		{
			// Nonzero winding, as Type 2 outlines use.
			GraphicsPath path = new GraphicsPath(FillMode.Winding);
			if (glyphIndex < 0 || glyphIndex >= charStrings.Length)
				return path;
			CharStringRun run = new CharStringRun();
			run.Path = path;
			// Local subroutines come from the glyph's font DICT. An out-of-range index falls back
			// to DICT 0.
			run.LocalSubrs = localSubrs[fdSelect != null && fdSelect[glyphIndex] < localSubrs.Length ? fdSelect[glyphIndex] : 0];
			run.GlobalSubrs = globalSubrs;
			Execute(run, charStrings[glyphIndex], 0);
			// endchar closes the open contour.
			if (run.Open)
				path.CloseFigure();
			return path;
		}

		private class CharStringRun
		{
			internal GraphicsPath Path;
			internal byte[][] LocalSubrs;
			internal byte[][] GlobalSubrs;
			internal List<float> Stack = new List<float>();
			internal float X;
			internal float Y;
			internal int StemCount;
			internal bool WidthDone;
			internal bool Open;
			internal bool Ended;
		}

		private static int Bias(int count)
		{
			// Subroutine numbers are stored biased. Example: with 100 subrs, operand -107 calls
			// subr 0.
			return count < 1240 ? 107 : count < 33900 ? 1131 : 32768;
		}

		private static void MoveTo(CharStringRun run, float dx, float dy)
		{
			// A new moveto implicitly closes the previous contour.
			if (run.Open)
				run.Path.CloseFigure();
			run.X += dx;
			run.Y += dy;
			run.Path.StartFigure();
			run.Open = true;
		}

		private static void LineTo(CharStringRun run, float dx, float dy)
		{
			PointF from = new PointF(run.X, run.Y);
			run.X += dx;
			run.Y += dy;
			run.Path.AddLine(from, new PointF(run.X, run.Y));
		}

		private static void CurveTo(CharStringRun run, float dx1, float dy1, float dx2, float dy2, float dx3, float dy3)
		{
			PointF p0 = new PointF(run.X, run.Y);
			PointF p1 = new PointF(p0.X + dx1, p0.Y + dy1);
			PointF p2 = new PointF(p1.X + dx2, p1.Y + dy2);
			PointF p3 = new PointF(p2.X + dx3, p2.Y + dy3);
			run.Path.AddBezier(p0, p1, p2, p3);
			run.X = p3.X;
			run.Y = p3.Y;
		}

		/// <summary>Takes the width argument off the stack of the first stack-clearing operator.</summary>
		private static void TakeWidth(CharStringRun run, bool odd)
		{
			// The width is an optional extra first operand of the first stack-clearing operator
			// only. odd tells whether that extra operand is present.
			if (!run.WidthDone)
			{
				if (odd && run.Stack.Count > 0)
					run.Stack.RemoveAt(0);
				run.WidthDone = true;
			}
		}

		private void Execute(CharStringRun run, byte[] code, int depth)
		{
			// Deeper nesting is rejected, which also stops subroutines that call themselves from
			// recursing without end.
			if (depth > 10)
				throw new FontProgramException(fontName);
			List<float> s = run.Stack;
			int i = 0;
			while (i < code.Length && !run.Ended)
			{
				int b0 = code[i++];
				// 28 is a 16-bit integer, 32 to 246 one byte, 247 to 254 two bytes, and 255 a
				// 16.16 fixed number.
				if (b0 >= 32 || b0 == 28)
				{
					if (b0 == 28) { s.Add((short)((code[i] << 8) | code[i + 1])); i += 2; }
					else if (b0 <= 246) s.Add(b0 - 139);
					else if (b0 <= 250) s.Add((b0 - 247) * 256 + code[i++] + 108);
					else if (b0 <= 254) s.Add(-(b0 - 251) * 256 - code[i++] - 108);
					else { s.Add(((code[i] << 24) | (code[i + 1] << 16) | (code[i + 2] << 8) | code[i + 3]) / 65536f); i += 4; }
					continue;
				}
				int k = 0;
				switch (b0)
				{
					case 1: case 3: case 18: case 23:
						// Stem operators take pairs, so an odd count means a width precedes them.
						TakeWidth(run, s.Count % 2 == 1);
						run.StemCount += s.Count / 2;
						s.Clear();
						break;
					case 19: case 20:
						TakeWidth(run, s.Count % 2 == 1);
						run.StemCount += s.Count / 2;
						s.Clear();
						// Operands before hintmask or cntrmask are implied vstems and count first.
						// The mask bytes follow, one bit per stem rounded up to bytes, e.g. 9
						// stems skip 2 bytes.
						i += (run.StemCount + 7) / 8;
						break;
					case 21:
						// rmoveto takes 2 operands, hmoveto and vmoveto 1; any more means a width.
						TakeWidth(run, s.Count > 2);
						MoveTo(run, s[0], s[1]);
						s.Clear();
						break;
					case 22:
						TakeWidth(run, s.Count > 1);
						MoveTo(run, s[0], 0);
						s.Clear();
						break;
					case 4:
						TakeWidth(run, s.Count > 1);
						MoveTo(run, 0, s[0]);
						s.Clear();
						break;
					case 5:
						for (; k + 1 < s.Count; k += 2)
							LineTo(run, s[k], s[k + 1]);
						s.Clear();
						break;
					case 6: case 7:
						for (bool horizontal = b0 == 6; k < s.Count; k++, horizontal = !horizontal)
							LineTo(run, horizontal ? s[k] : 0, horizontal ? 0 : s[k]);
						s.Clear();
						break;
					case 8:
						for (; k + 5 < s.Count; k += 6)
							CurveTo(run, s[k], s[k + 1], s[k + 2], s[k + 3], s[k + 4], s[k + 5]);
						s.Clear();
						break;
					case 24:
						// rcurveline: curves of 6, with the last 2 operands forming the closing
						// line.
						for (; k + 5 < s.Count - 2; k += 6)
							CurveTo(run, s[k], s[k + 1], s[k + 2], s[k + 3], s[k + 4], s[k + 5]);
						LineTo(run, s[k], s[k + 1]);
						s.Clear();
						break;
					case 25:
						// rlinecurve: lines of 2, with the last 6 operands forming the closing
						// curve.
						for (; k + 1 < s.Count - 6; k += 2)
							LineTo(run, s[k], s[k + 1]);
						CurveTo(run, s[k], s[k + 1], s[k + 2], s[k + 3], s[k + 4], s[k + 5]);
						s.Clear();
						break;
					case 26:
					{
						float dx1 = 0;
						// With an odd count, the extra first operand applies to the first curve
						// only.
						if (s.Count % 2 == 1) dx1 = s[k++];
						for (; k + 3 < s.Count; k += 4, dx1 = 0)
							CurveTo(run, dx1, s[k], s[k + 1], s[k + 2], 0, s[k + 3]);
						s.Clear();
						break;
					}
					case 27:
					{
						float dy1 = 0;
						if (s.Count % 2 == 1) dy1 = s[k++];
						for (; k + 3 < s.Count; k += 4, dy1 = 0)
							CurveTo(run, s[k], dy1, s[k + 1], s[k + 2], s[k + 3], 0);
						s.Clear();
						break;
					}
					case 30: case 31:
					{
						// hvcurveto starts horizontal and vhcurveto vertical, then they alternate.
						// A fifth operand in the last group gives the final off-axis delta.
						bool horizontal = b0 == 31;
						for (; k + 3 < s.Count; k += 4, horizontal = !horizontal)
						{
							float last = s.Count - k == 5 ? s[k + 4] : 0;
							if (horizontal)
								CurveTo(run, s[k], 0, s[k + 1], s[k + 2], last, s[k + 3]);
							else
								CurveTo(run, 0, s[k], s[k + 1], s[k + 2], s[k + 3], last);
						}
						s.Clear();
						break;
					}
					case 10: case 29:
					{
						byte[][] subrs = b0 == 10 ? run.LocalSubrs : run.GlobalSubrs;
						// The subroutine number is popped. The subroutine shares the stack and the
						// pen position.
						int index = (int)s[s.Count - 1] + Bias(subrs.Length);
						s.RemoveAt(s.Count - 1);
						if (index < 0 || index >= subrs.Length)
							throw new FontProgramException(fontName);
						Execute(run, subrs[index], depth + 1);
						break;
					}
					case 11:
						// return ends only the current subroutine.
						return;
					case 14:
						// endchar takes 0 or 4 operands, so 1 or 5 means a width. Ended also stops
						// every calling level.
						TakeWidth(run, s.Count == 1 || s.Count == 5);
						s.Clear();
						run.Ended = true;
						break;
					case 12:
					{
						// Flex forms: 35 flex, 34 hflex, 36 hflex1, 37 flex1. Their trailing depth
						// operand is ignored, and other escape operators only clear the stack.
						int b1 = code[i++];
						if (b1 == 35 && s.Count >= 12)
						{
							CurveTo(run, s[0], s[1], s[2], s[3], s[4], s[5]);
							CurveTo(run, s[6], s[7], s[8], s[9], s[10], s[11]);
						}
						else if (b1 == 34 && s.Count >= 7)
						{
							CurveTo(run, s[0], 0, s[1], s[2], s[3], 0);
							// hflex ends at the starting height, so the second curve undoes dy2 of
							// the first.
							CurveTo(run, s[4], 0, s[5], -s[2], s[6], 0);
						}
						else if (b1 == 36 && s.Count >= 9)
						{
							CurveTo(run, s[0], s[1], s[2], s[3], s[4], 0);
							CurveTo(run, s[5], 0, s[6], s[7], s[8], -(s[1] + s[3] + s[7]));
						}
						else if (b1 == 37 && s.Count >= 11)
						{
							float dx = s[0] + s[2] + s[4] + s[6] + s[8];
							float dy = s[1] + s[3] + s[5] + s[7] + s[9];
							// The last operand goes along the dominant direction, and the other
							// coordinate returns to the start. Example: sums dx 50, dy 10 give a
							// final dy of -10.
							bool horizontal = Math.Abs(dx) > Math.Abs(dy);
							CurveTo(run, s[0], s[1], s[2], s[3], s[4], s[5]);
							CurveTo(run, s[6], s[7], s[8], s[9], horizontal ? s[10] : -dx, horizontal ? -dy : s[10]);
						}
						s.Clear();
						break;
					}
					// Unhandled operators draw nothing and clear the stack.
					default:
						s.Clear();
						break;
				}
			}
		}

		internal int GetGlyphCount()
		{
			return charStrings.Length;
		}

		private static byte[][] ReadIndex(byte[] data, ref int position)
		{
			if (position + 2 > data.Length)
				throw new FontProgramException();
			int count = (data[position] << 8) | data[position + 1];
			position += 2;
			// An empty INDEX is just its 2-byte count, with no offSize or offsets.
			if (count == 0)
				return new byte[0][];
			int offSize = data[position++];
			if (offSize < 1 || offSize > 4 || position + (count + 1) * offSize > data.Length)
				throw new FontProgramException();
			int[] offsets = new int[count + 1];
			for (int i = 0; i <= count; i++)
			{
				int offset = 0;
				for (int j = 0; j < offSize; j++)
					offset = (offset << 8) | data[position++];
				offsets[i] = offset;
			}
			// Offsets count from 1 relative to the byte before the data, hence position - 1.
			int dataStart = position - 1;
			if (dataStart + offsets[count] > data.Length)
				throw new FontProgramException();
			byte[][] items = new byte[count][];
			for (int i = 0; i < count; i++)
			{
				if (offsets[i + 1] < offsets[i])
					throw new FontProgramException();
				items[i] = new byte[offsets[i + 1] - offsets[i]];
				Array.Copy(data, dataStart + offsets[i], items[i], 0, items[i].Length);
			}
			// position is left just after the INDEX so the next structure can be read from there.
			position = dataStart + offsets[count];
			return items;
		}

		private static Dictionary<int, List<double>> ReadDict(byte[] dict)
		{
			Dictionary<int, List<double>> result = new Dictionary<int, List<double>>();
			List<double> operands = new List<double>();
			int i = 0;
			while (i < dict.Length)
			{
				int b0 = dict[i++];
				if (b0 <= 21)
				{
					// A later entry for the same operator replaces an earlier one.
					int op = b0 == 12 ? 1200 + dict[i++] : b0;
					result[op] = operands;
					operands = new List<double>();
				}
				else if (b0 == 28)
				{
					operands.Add((short)((dict[i] << 8) | dict[i + 1]));
					i += 2;
				}
				else if (b0 == 29)
				{
					operands.Add((dict[i] << 24) | (dict[i + 1] << 16) | (dict[i + 2] << 8) | dict[i + 3]);
					i += 4;
				}
				else if (b0 == 30)
				{
					StringBuilder real = new StringBuilder();
					bool end = false;
					while (!end)
					{
						int b = dict[i++];
						// Nibbles: 0 to 9 digits, a '.', b 'E', c 'E-', e '-', f end. Nibble d is
						// skipped.
						foreach (int nibble in new int[] { b >> 4, b & 15 })
						{
							if (nibble <= 9) real.Append((char)('0' + nibble));
							else if (nibble == 0xa) real.Append('.');
							else if (nibble == 0xb) real.Append('E');
							else if (nibble == 0xc) real.Append("E-");
							else if (nibble == 0xe) real.Append('-');
							else if (nibble == 0xf) { end = true; break; }
						}
					}
					// The invariant culture keeps '.' as the decimal separator in every locale.
					operands.Add(double.Parse(real.ToString(), System.Globalization.CultureInfo.InvariantCulture));
				}
				else if (b0 >= 32 && b0 <= 246)
					operands.Add(b0 - 139);
				else if (b0 >= 247 && b0 <= 250)
					operands.Add((b0 - 247) * 256 + dict[i++] + 108);
				else if (b0 >= 251 && b0 <= 254)
					operands.Add(-(b0 - 251) * 256 - dict[i++] - 108);
				else
					throw new FontProgramException();
			}
			return result;
		}

		/// <summary>
		/// Writes the glyph outlines of a TrueType font program as a CFF font program: one Type 2
		/// charstring a glyph, in the glyph order of the TrueType font program.
		/// </summary>
		/// <param name="scaleToDefaultCoordinateSpace">
		/// Whether outlines are scaled to 1000 units per em (the default font matrix);
		/// otherwise they keep the font units and the font matrix scales them.
		/// </param>
		internal static byte[] FromTrueType(FontProgramData trueType, string name, bool scaleToDefaultCoordinateSpace)
		{
			int glyphCount = trueType.GetGlyphCount();
			// Example: 2048 units per em gives a scale of 1000 / 2048 ≈ 0.488.
			float scale = scaleToDefaultCoordinateSpace ? 1000f / trueType.GetUnitsPerEm() : 1f;
			byte[][] glyphs = new byte[glyphCount][];
			for (int i = 0; i < glyphCount; i++)
				glyphs[i] = CreateCharString(trueType.GetGlyphPath(i), trueType.GetAdvanceWidth(i) * scale, scale);
			// Glyph 0 is .notdef. Glyphs 1..n-1 are named g1..g(n-1) as custom strings, since the
			// standard strings fill SIDs 0 to 390.
			byte[][] strings = new byte[Math.Max(glyphCount - 1, 0)][];
			for (int i = 1; i < glyphCount; i++)
				strings[i - 1] = Encoding.ASCII.GetBytes("g" + i);

			byte[] header = { 1, 0, 4, 4 };
			byte[] nameIndex = WriteIndex(new byte[][] { Encoding.ASCII.GetBytes(name) });
			byte[] stringIndex = WriteIndex(strings);
			byte[] globalSubrIndex = WriteIndex(new byte[0][]);
			// charset format 0: glyph i (i > 0) has the custom string SID 391 + i - 1
			MemoryStream charset = new MemoryStream();
			charset.WriteByte(0);
			for (int i = 1; i < glyphCount; i++)
			{
				charset.WriteByte((byte)((390 + i) >> 8));
				charset.WriteByte((byte)(390 + i));
			}
			byte[] charStringsIndex = WriteIndex(glyphs);
			// 139 encodes 0. defaultWidthX (20) and nominalWidthX (21) are both 0, so each
			// charstring's width operand is the advance itself.
			byte[] privateDict = { 139, 20, 139, 21 };
			// The FontMatrix maps glyph units to text space: 0.001 for 1000-unit outlines,
			// 1/unitsPerEm for font units.
			double matrixScale = scaleToDefaultCoordinateSpace ? 0.001 : 1.0 / trueType.GetUnitsPerEm();

			// the top DICT has a fixed size: its offsets are written as 5-byte integers
			byte[] topDict = WriteTopDict(matrixScale, 0, 0, 0, 0);
			int topDictIndexLength = WriteIndex(new byte[][] { topDict }).Length;
			int charsetOffset = header.Length + nameIndex.Length + topDictIndexLength + stringIndex.Length + globalSubrIndex.Length;
			int charStringsOffset = charsetOffset + (int)charset.Length;
			int privateOffset = charStringsOffset + charStringsIndex.Length;
			topDict = WriteTopDict(matrixScale, charsetOffset, charStringsOffset, privateDict.Length, privateOffset);

			using (MemoryStream output = new MemoryStream())
			{
				foreach (byte[] part in new byte[][] { header, nameIndex, WriteIndex(new byte[][] { topDict }), stringIndex, globalSubrIndex, charset.ToArray(), charStringsIndex, privateDict })
					output.Write(part, 0, part.Length);
				return output.ToArray();
			}
		}

		private static byte[] WriteTopDict(double matrixScale, int charsetOffset, int charStringsOffset, int privateSize, int privateOffset)
		{
			MemoryStream dict = new MemoryStream();
			// FontMatrix (12 7) as six reals.
			foreach (double value in new double[] { matrixScale, 0, 0, matrixScale, 0, 0 })
				WriteReal(dict, value);
			dict.WriteByte(12);
			dict.WriteByte(7);
			WriteLongInt(dict, charsetOffset);
			dict.WriteByte(15);
			WriteLongInt(dict, charStringsOffset);
			dict.WriteByte(17);
			WriteLongInt(dict, privateSize);
			WriteLongInt(dict, privateOffset);
			dict.WriteByte(18);
			return dict.ToArray();
		}

		private static void WriteLongInt(Stream stream, int value)
		{
			// Always 5 bytes, so offsets can be laid out before their values are known.
			stream.WriteByte(29);
			stream.WriteByte((byte)(value >> 24));
			stream.WriteByte((byte)(value >> 16));
			stream.WriteByte((byte)(value >> 8));
			stream.WriteByte((byte)value);
		}

		private static void WriteReal(Stream stream, double value)
		{
			// There is no exponent form, with at most 10 decimals. Example: 0.001 gives nibbles
			// 0,a,0,0,1,f, i.e. bytes 0x0A 0x00 0x1F.
			string text = value.ToString("0.##########", System.Globalization.CultureInfo.InvariantCulture);
			List<int> nibbles = new List<int>();
			foreach (char c in text)
				nibbles.Add(c == '.' ? 0xa : c == '-' ? 0xe : c - '0');
			nibbles.Add(0xf);
			if (nibbles.Count % 2 == 1)
				nibbles.Add(0xf);
			stream.WriteByte(30);
			for (int i = 0; i < nibbles.Count; i += 2)
				stream.WriteByte((byte)((nibbles[i] << 4) | nibbles[i + 1]));
		}

		private static byte[] WriteIndex(byte[][] items)
		{
			MemoryStream index = new MemoryStream();
			index.WriteByte((byte)(items.Length >> 8));
			index.WriteByte((byte)items.Length);
			if (items.Length == 0)
				return index.ToArray();
			// offSize is always 4 and offsets start at 1.
			index.WriteByte(4);
			int offset = 1;
			for (int i = 0; i <= items.Length; i++)
			{
				index.WriteByte((byte)(offset >> 24));
				index.WriteByte((byte)(offset >> 16));
				index.WriteByte((byte)(offset >> 8));
				index.WriteByte((byte)offset);
				if (i < items.Length)
					offset += items[i].Length;
			}
			foreach (byte[] item in items)
				index.Write(item, 0, item.Length);
			return index.ToArray();
		}

		/// <summary>
		/// Writes a glyph outline as a Type 2 charstring (width, rmoveto, rlineto, rrcurveto, endchar).
		/// </summary>
		private static byte[] CreateCharString(GraphicsPath path, float width, float scale)
		{
			MemoryStream charString = new MemoryStream();
			// No stems are written, so the first stack-clearing operator (rmoveto or endchar)
			// takes this as the width.
			WriteNumber(charString, (int)Math.Round(width));
			int x = 0;
			int y = 0;
			if (path != null && path.PointCount > 0)
			{
				PointF[] points = path.PathPoints;
				byte[] types = path.PathTypes;
				for (int i = 0; i < points.Length; i++)
				{
					// The low 3 bits are the point type: 0 start, 1 line, 3 Bezier. A Bezier uses
					// 3 consecutive points. Close flags are dropped because Type 2 contours close
					// at the next moveto.
					int type = types[i] & 7;
					int count = type == 3 ? 3 : 1;
					for (int j = 0; j < count; j++)
					{
						// Deltas are taken between rounded points, so rounding errors don't
						// accumulate along a contour.
						int px = (int)Math.Round(points[i + j].X * scale);
						int py = (int)Math.Round(points[i + j].Y * scale);
						WriteNumber(charString, px - x);
						WriteNumber(charString, py - y);
						x = px;
						y = py;
					}
					charString.WriteByte((byte)(type == 0 ? 21 : type == 1 ? 5 : 8));
					i += count - 1;
				}
			}
			charString.WriteByte(14);
			return charString.ToArray();
		}

		private static void WriteNumber(Stream stream, int value)
		{
			// Example: 500 becomes 392 after subtracting 108, written as bytes 248, 136. Values
			// outside ±1131 use 28 with 16 bits.
			if (value >= -107 && value <= 107)
				stream.WriteByte((byte)(value + 139));
			else if (value >= 108 && value <= 1131)
			{
				value -= 108;
				stream.WriteByte((byte)((value >> 8) + 247));
				stream.WriteByte((byte)value);
			}
			else if (value >= -1131 && value <= -108)
			{
				value = -value - 108;
				stream.WriteByte((byte)((value >> 8) + 251));
				stream.WriteByte((byte)value);
			}
			else
			{
				stream.WriteByte(28);
				stream.WriteByte((byte)(value >> 8));
				stream.WriteByte((byte)value);
			}
		}
	}
}
