using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Text;

namespace App.Text
{
	/// <summary>
	/// A Type 1 font program (Adobe Type 1 Font Format): the clear-text part, the eexec-encrypted
	/// private part with its subroutines and charstrings, and the glyph outlines of the charstrings.
	/// </summary>
	internal partial class CffFontData : FontProgram
	{
		private Dictionary<string, byte[]> charStrings = new Dictionary<string, byte[]>();

		private List<string> glyphNames = new List<string>();

		private List<byte[]> subrs = new List<byte[]>();

		/// <summary>
		/// Reads the glyphs of a Type 1 font program (a FontFile stream: length1 bytes of clear text,
		/// length2 bytes of encrypted data, length3 bytes of trailer).
		/// </summary>
		internal CffFontData(byte[] data, int length1, int length2, int length3)
		{
			if (length1 <= 0 || length1 > data.Length)
				throw new FontProgramException();
			int length = length2 > 0 && length1 + length2 <= data.Length ? length2 : data.Length - length1;
			byte[] encrypted = new byte[length];
			Array.Copy(data, length1, encrypted, 0, length);
			privateData = Decrypt(ToBinary(encrypted), 55665, 4);
			programData = data;
			clearTextLength = length1;
			encryptedLength = length;
			ReadPrivate(privateData);
		}

		/// <summary>eexec data may be written in hexadecimal.</summary>
		private static byte[] ToBinary(byte[] data)
		{
			int digits = 0;
			for (int i = 0; i < data.Length && digits < 4; i++)
			{
				char c = (char)data[i];
				if (char.IsWhiteSpace(c))
					continue;
				if (!Uri.IsHexDigit(c))
					return data;
				digits++;
			}
			List<byte> result = new List<byte>();
			int high = -1;
			foreach (byte b in data)
			{
				if (!Uri.IsHexDigit((char)b))
					continue;
				int value = Uri.FromHex((char)b);
				if (high < 0)
					high = value;
				else
				{
					result.Add((byte)(high * 16 + value));
					high = -1;
				}
			}
			return result.ToArray();
		}

		/// <summary>The decryption of Type 1 fonts (eexec: r = 55665; charstrings: r = 4330).</summary>
		private static byte[] Decrypt(byte[] data, ushort r, int skip)
		{
			if (data.Length < skip)
				return new byte[0];
			byte[] result = new byte[data.Length - skip];
			for (int i = 0; i < data.Length; i++)
			{
				byte plain = (byte)(data[i] ^ (r >> 8));
				r = (ushort)((data[i] + r) * 52845 + 22719);
				if (i >= skip)
					result[i - skip] = plain;
			}
			return result;
		}

		private void ReadPrivate(byte[] data)
		{
			string text = Encoding.GetEncoding(28591).GetString(data);
			int lenIV = 4;
			int lenIVAt = text.IndexOf("/lenIV", StringComparison.Ordinal);
			if (lenIVAt >= 0)
				int.TryParse(NextToken(text, lenIVAt + 6, out lenIVAt), out lenIV);
			int position = text.IndexOf("/Subrs", StringComparison.Ordinal);
			int charStringsAt = text.IndexOf("/CharStrings", StringComparison.Ordinal);
			if (charStringsAt < 0)
				throw new FontProgramException();
			if (position >= 0 && position < charStringsAt)
			{
				int count;
				int.TryParse(NextToken(text, position + 6, out position), out count);
				for (int i = 0; i < count; i++)
				{
					// dup <index> <length> RD <binary> NP
					int dup = text.IndexOf("dup", position, StringComparison.Ordinal);
					if (dup < 0 || dup > charStringsAt)
						break;
					int index = int.Parse(NextToken(text, dup + 3, out position), CultureInfo.InvariantCulture);
					int length = int.Parse(NextToken(text, position, out position), CultureInfo.InvariantCulture);
					NextToken(text, position, out position);
					position++;
					while (subrs.Count <= index)
						subrs.Add(new byte[0]);
					subrs[index] = ReadCharString(data, position, length, lenIV);
					position += length;
				}
			}
			position = charStringsAt + 12;
			NextToken(text, position, out position);
			while (true)
			{
				// /<name> <length> RD <binary> ND
				int slash = text.IndexOf('/', position);
				int end = text.IndexOf("end", position, StringComparison.Ordinal);
				if (slash < 0 || (end >= 0 && end < slash))
					break;
				string name = NextToken(text, slash + 1, out position);
				int length;
				if (!int.TryParse(NextToken(text, position, out position), out length))
					continue;
				NextToken(text, position, out position);
				position++;
				if (position + length > data.Length)
					throw new FontProgramException(name);
				if (!charStrings.ContainsKey(name))
					glyphNames.Add(name);
				charStrings[name] = ReadCharString(data, position, length, lenIV);
				position += length;
			}
		}

		private static byte[] ReadCharString(byte[] data, int position, int length, int lenIV)
		{
			byte[] bytes = new byte[Math.Max(0, Math.Min(length, data.Length - position))];
			Array.Copy(data, position, bytes, 0, bytes.Length);
			return lenIV < 0 ? bytes : Decrypt(bytes, 4330, lenIV);
		}

		private static string NextToken(string text, int position, out int end)
		{
			while (position < text.Length && char.IsWhiteSpace(text[position]))
				position++;
			int start = position;
			while (position < text.Length && !char.IsWhiteSpace(text[position]) && (position == start || (text[position] != '/' && text[position] != '{')))
				position++;
			end = position;
			return text.Substring(start, position - start);
		}

		internal int GetGlyphCount()
		{
			return glyphNames.Count;
		}

		/// <summary>The glyph names of the charstrings, in their order.</summary>
		internal List<string> GetGlyphNames()
		{
			return glyphNames;
		}

		/// <summary>
		/// Returns the outline of a glyph in glyph space (Type 1 charstring program).
		/// </summary>
		internal GraphicsPath GetGlyphPath(string glyphName, out float width)
		{
			GraphicsPath path = new GraphicsPath(FillMode.Winding);
			width = 0;
			byte[] code;
			if (glyphName == null || !charStrings.TryGetValue(glyphName, out code))
				return path;
			Run run = new Run();
			run.Path = path;
			Execute(run, code, 0);
			width = run.Width;
			return path;
		}

		private class Run
		{
			internal GraphicsPath Path;
			internal List<float> Stack = new List<float>();
			internal List<float> PostScriptStack = new List<float>();
			internal List<PointF> FlexPoints;
			internal PointF FlexStart;
			internal float X;
			internal float Y;
			internal float Width;
			internal bool Open;
			internal bool Ended;
		}

		private static void LineTo(Run run, float x, float y)
		{
			if (!run.Open)
				StartFigure(run);
			run.Path.AddLine(run.X, run.Y, x, y);
			run.X = x;
			run.Y = y;
		}

		private static void StartFigure(Run run)
		{
			run.Path.StartFigure();
			run.Open = true;
		}

		private static void CurveTo(Run run, float x1, float y1, float x2, float y2, float x3, float y3)
		{
			if (!run.Open)
				StartFigure(run);
			run.Path.AddBezier(run.X, run.Y, x1, y1, x2, y2, x3, y3);
			run.X = x3;
			run.Y = y3;
		}

		private static void MoveTo(Run run, float dx, float dy)
		{
			run.X += dx;
			run.Y += dy;
			if (run.FlexPoints != null)
			{
				run.FlexPoints.Add(new PointF(run.X, run.Y));
				return;
			}
			if (run.Open)
				run.Path.CloseFigure();
			run.Open = false;
		}

		private void Execute(Run run, byte[] code, int depth)
		{
			if (depth > 10)
				throw new FontProgramException();
			List<float> s = run.Stack;
			int i = 0;
			while (i < code.Length && !run.Ended)
			{
				int b0 = code[i++];
				if (b0 >= 32)
				{
					if (b0 <= 246) s.Add(b0 - 139);
					else if (b0 <= 250) s.Add((b0 - 247) * 256 + code[i++] + 108);
					else if (b0 <= 254) s.Add(-(b0 - 251) * 256 - code[i++] - 108);
					else { s.Add((code[i] << 24) | (code[i + 1] << 16) | (code[i + 2] << 8) | code[i + 3]); i += 4; }
					continue;
				}
				switch (b0)
				{
					case 13: // hsbw
						run.X = s[0];
						run.Y = 0;
						run.Width = s[1];
						s.Clear();
						break;
					case 21:
						MoveTo(run, s[0], s[1]);
						s.Clear();
						break;
					case 22:
						MoveTo(run, s[0], 0);
						s.Clear();
						break;
					case 4:
						MoveTo(run, 0, s[0]);
						s.Clear();
						break;
					case 5:
						LineTo(run, run.X + s[0], run.Y + s[1]);
						s.Clear();
						break;
					case 6:
						LineTo(run, run.X + s[0], run.Y);
						s.Clear();
						break;
					case 7:
						LineTo(run, run.X, run.Y + s[0]);
						s.Clear();
						break;
					case 8:
					{
						float x1 = run.X + s[0], y1 = run.Y + s[1];
						float x2 = x1 + s[2], y2 = y1 + s[3];
						CurveTo(run, x1, y1, x2, y2, x2 + s[4], y2 + s[5]);
						s.Clear();
						break;
					}
					case 30: // vhcurveto
					{
						float x1 = run.X, y1 = run.Y + s[0];
						float x2 = x1 + s[1], y2 = y1 + s[2];
						CurveTo(run, x1, y1, x2, y2, x2 + s[3], y2);
						s.Clear();
						break;
					}
					case 31: // hvcurveto
					{
						float x1 = run.X + s[0], y1 = run.Y;
						float x2 = x1 + s[1], y2 = y1 + s[2];
						CurveTo(run, x1, y1, x2, y2, x2, y2 + s[3]);
						s.Clear();
						break;
					}
					case 9: // closepath
						if (run.Open)
							run.Path.CloseFigure();
						run.Open = false;
						s.Clear();
						break;
					case 10: // callsubr
					{
						int index = (int)s[s.Count - 1];
						s.RemoveAt(s.Count - 1);
						if (index < 0 || index >= subrs.Count)
							throw new FontProgramException();
						Execute(run, subrs[index], depth + 1);
						break;
					}
					case 11:
						return;
					case 14:
						if (run.Open)
							run.Path.CloseFigure();
						run.Ended = true;
						break;
					case 12:
					{
						int b1 = code[i++];
						if (b1 == 7) // sbw
						{
							run.X = s[0];
							run.Y = s[1];
							run.Width = s[2];
							s.Clear();
						}
						else if (b1 == 12) // div
						{
							float quotient = s[s.Count - 2] / s[s.Count - 1];
							s.RemoveRange(s.Count - 2, 2);
							s.Add(quotient);
						}
						else if (b1 == 16) // callothersubr
							CallOtherSubr(run, s);
						else if (b1 == 17) // pop
						{
							if (run.PostScriptStack.Count > 0)
							{
								s.Add(run.PostScriptStack[run.PostScriptStack.Count - 1]);
								run.PostScriptStack.RemoveAt(run.PostScriptStack.Count - 1);
							}
						}
						else if (b1 == 6) // seac: a base and an accent glyph of StandardEncoding
						{
							float asb = s[0], adx = s[1], ady = s[2];
							int baseCode = (int)s[3], accentCode = (int)s[4];
							s.Clear();
							run.Ended = true;
							string baseName, accentName;
							Dictionary<uint, string> standard = GlyphCodeTables.GetStandardEncoding();
							if (standard.TryGetValue((uint)baseCode, out baseName) && charStrings.ContainsKey(baseName))
							{
								float width;
								using (GraphicsPath basePath = GetGlyphPath(baseName, out width))
									run.Path.AddPath(basePath, false);
							}
							if (standard.TryGetValue((uint)accentCode, out accentName) && charStrings.ContainsKey(accentName))
							{
								float width;
								using (GraphicsPath accentPath = GetGlyphPath(accentName, out width))
								using (Matrix offset = new Matrix(1, 0, 0, 1, adx - asb, ady))
								{
									accentPath.Transform(offset);
									run.Path.AddPath(accentPath, false);
								}
							}
						}
						else if (b1 == 33) // setcurrentpoint
						{
							run.X = s[0];
							run.Y = s[1];
							s.Clear();
						}
						else
							s.Clear();
						break;
					}
					default:
						s.Clear();
						break;
				}
			}
		}

		/// <summary>
		/// The other subroutines of the Type 1 format: flex (0, 1, 2) and hint replacement (3).
		/// </summary>
		private static void CallOtherSubr(Run run, List<float> s)
		{
			int number = (int)s[s.Count - 1];
			int count = (int)s[s.Count - 2];
			List<float> args = s.GetRange(s.Count - 2 - count, count);
			s.RemoveRange(s.Count - 2 - count, count + 2);
			run.PostScriptStack.Clear();
			if (number == 1)
			{
				run.FlexPoints = new List<PointF>();
				run.FlexStart = new PointF(run.X, run.Y);
				return;
			}
			if (number == 0 && run.FlexPoints != null)
			{
				List<PointF> points = run.FlexPoints;
				run.FlexPoints = null;
				if (points.Count >= 7)
				{
					run.X = run.FlexStart.X;
					run.Y = run.FlexStart.Y;
					CurveTo(run, points[1].X, points[1].Y, points[2].X, points[2].Y, points[3].X, points[3].Y);
					CurveTo(run, points[4].X, points[4].Y, points[5].X, points[5].Y, points[6].X, points[6].Y);
				}
				run.PostScriptStack.Add(run.Y);
				run.PostScriptStack.Add(run.X);
				return;
			}
			for (int k = args.Count - 1; k >= 0; k--)
				run.PostScriptStack.Add(args[k]);
		}
	}
}
