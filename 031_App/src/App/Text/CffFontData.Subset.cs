using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace App.Text
{
	internal partial class CffFontData
	{
		/// <summary>The font program as read, its clear-text and encrypted lengths, and its decrypted private part.</summary>
		private byte[] programData;

		private int clearTextLength;

		private int encryptedLength;

		private byte[] privateData;

		/// <summary>
		/// Returns the glyph table of the Type 1 program: its glyphs by name.
		/// </summary>
		internal TextShowOperator GetGlyphTable()
		{
			List<PathItem> glyphs = new List<PathItem>();
			for (int i = 0; i < glyphNames.Count; i++)
				glyphs.Add(new PathItem((uint)i, glyphNames[i]));
			return new TextShowOperator(glyphs, new byte[0]);
		}

		/// <summary>
		/// Writes a Type 1 program of the used glyphs whose built-in encoding gives code i to the glyph of
		/// glyphIds[i] (a code of glyphNames; -1: no glyph): the clear text with the new Encoding, the private
		/// part (Subrs kept, CharStrings of .notdef, the used glyphs and the accent components) encrypted again
		/// (eexec, Type 1 Font Format 7.2), and the trailer.
		/// </summary>
		internal byte[] CreateSubset(List<int> glyphIds, Dictionary<uint, string> glyphNames, Dictionary<string, bool> accentComponents,
			List<string> accentComponentNames, out int length1, out int length2, out int length3)
		{
			Encoding latin1 = Encoding.GetEncoding(28591);
			Dictionary<string, bool> kept = new Dictionary<string, bool>();
			kept[".notdef"] = true;
			StringBuilder encoding = new StringBuilder("/Encoding 256 array\n0 1 255 {1 index exch /.notdef put} for\n");
			for (int i = 0; i < glyphIds.Count; i++)
			{
				string name;
				if (glyphIds[i] < 0 || !glyphNames.TryGetValue((uint)glyphIds[i], out name))
					continue;
				kept[name] = true;
				encoding.Append("dup ").Append(i).Append(" /").Append(name).Append(" put\n");
			}
			encoding.Append("readonly def\n");
			foreach (string name in accentComponentNames)
				kept[name] = true;

			// clear text: the Encoding definition is replaced
			string clearText = latin1.GetString(programData, 0, clearTextLength);
			int encodingAt = clearText.IndexOf("/Encoding", StringComparison.Ordinal);
			if (encodingAt >= 0)
			{
				int end = clearText.IndexOf(" def", encodingAt, StringComparison.Ordinal);
				if (end >= 0)
					clearText = clearText.Substring(0, encodingAt) + encoding + clearText.Substring(end + 4).TrimStart(' ');
			}
			else
			{
				int currentDict = clearText.IndexOf("currentdict end", StringComparison.Ordinal);
				clearText = clearText.Insert(currentDict < 0 ? clearText.Length : currentDict, encoding.ToString());
			}

			// private part: the CharStrings dictionary keeps the listed glyphs, copied as written
			string text = latin1.GetString(privateData);
			int charStringsAt = text.IndexOf("/CharStrings", StringComparison.Ordinal);
			MemoryStream entries = new MemoryStream();
			int count = 0;
			int charStringsEnd = ReadCharStrings(privateData, text, charStringsAt, (name, start, end) =>
			{
				if (kept.ContainsKey(name))
				{
					entries.Write(privateData, start, end - start);
					entries.WriteByte((byte)'\n');
					count++;
				}
			});
			MemoryStream plain = new MemoryStream();
			byte[] head = latin1.GetBytes(text.Substring(0, charStringsAt) + "/CharStrings " + count + " dict dup begin\n");
			plain.Write(head, 0, head.Length);
			entries.WriteTo(plain);
			plain.Write(privateData, charStringsEnd, privateData.Length - charStringsEnd);

			byte[] clear = latin1.GetBytes(clearText);
			byte[] encrypted = Encrypt(plain.ToArray(), 55665);
			int trailerAt = clearTextLength + encryptedLength;
			byte[] trailer = new byte[Math.Max(0, programData.Length - trailerAt)];
			Array.Copy(programData, trailerAt, trailer, 0, trailer.Length);

			length1 = clear.Length;
			length2 = encrypted.Length;
			length3 = trailer.Length;
			MemoryStream result = new MemoryStream();
			result.Write(clear, 0, clear.Length);
			result.Write(encrypted, 0, encrypted.Length);
			result.Write(trailer, 0, trailer.Length);
			return result.ToArray();
		}

		/// <summary>The encryption of Type 1 fonts, after four leading zero bytes.</summary>
		private static byte[] Encrypt(byte[] data, ushort r)
		{
			byte[] result = new byte[data.Length + 4];
			for (int i = 0; i < result.Length; i++)
			{
				byte plain = i < 4 ? (byte)0 : data[i - 4];
				byte cipher = (byte)(plain ^ (r >> 8));
				r = (ushort)((cipher + r) * 52845 + 22719);
				result[i] = cipher;
			}
			return result;
		}
	}
}
