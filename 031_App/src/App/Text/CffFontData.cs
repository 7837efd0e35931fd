using System;
using System.Collections.Generic;
using System.Text;

namespace App.Text
{
	/// <summary>
	/// A Type 1 font program (Adobe Type 1 Font Format): the clear-text part, the eexec-encrypted
	/// private part with its subroutines and charstrings.
	/// </summary>
	internal partial class CffFontData : FontProgram
	{
		private List<string> glyphNames = new List<string>();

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
			int charStringsAt = text.IndexOf("/CharStrings", StringComparison.Ordinal);
			if (charStringsAt < 0)
				throw new FontProgramException();
			ReadCharStrings(data, text, charStringsAt, (name, start, end) =>
			{
				if (!glyphNames.Contains(name))
					glyphNames.Add(name);
			});
		}

		/// <summary>
		/// Reads the entries (/name length RD binary ND) of the CharStrings dictionary of the decrypted private part:
		/// gives each to entry with where it starts and ends, and returns where the dictionary ends.
		/// </summary>
		private static int ReadCharStrings(byte[] data, string text, int charStringsAt, Action<string, int, int> entry)
		{
			int position;
			NextToken(text, charStringsAt + 12, out position);
			while (true)
			{
				int slash = text.IndexOf('/', position);
				int end = text.IndexOf("end", position, StringComparison.Ordinal);
				if (slash < 0 || (end >= 0 && end < slash))
					return end < 0 ? text.Length : end;
				string name = NextToken(text, slash + 1, out position);
				int length;
				if (!int.TryParse(NextToken(text, position, out position), out length))
					continue;
				NextToken(text, position, out position);
				position += 1 + length;
				if (position > data.Length)
					throw new FontProgramException(name);
				NextToken(text, position, out position);
				entry(name, slash, position);
			}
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
	}
}
