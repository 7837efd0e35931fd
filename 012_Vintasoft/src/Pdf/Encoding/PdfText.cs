/*
 * Converts between .NET values and PDF text syntax. It escapes and unescapes names and literal
 * strings, formats and parses dates, converts bytes to and from hex, decodes UTF-16 text that
 * begins with a two-character marker, and builds rectangle arrays. EscapeString relies on
 * FindParenthesisPairs and ToOctal. UnescapeString relies on GetLineBreakLength and TryParseOctal,
 * then hands marked text to DecodeUtf16Text. Format strings, markers and some replacement text
 * come from EncodedStringTable.
 */
namespace Pdf.Encoding
{
    using EncodedStrings;
    using Pdf.Document;
    using Pdf.Objects;
    using PdfParsing;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;
	using System.Globalization;
    using System.Text;

    /// <summary>
    /// All methods implemented here are class methods.
    /// </summary>
	internal class PdfText
	{
        #region Constructors

        private PdfText()
		{
		}

        #endregion

        #region Methods

        /// <summary>
        /// Each char is cut to its low byte. Printable ASCII 33..126 is copied as is, except the
        /// delimiters below. Delimiters, space, control codes and bytes of 127 or more are written
        /// through a format string that receives the byte code.
        /// </summary>
        internal static string EscapeName(string name)
		{
			StringBuilder builder = new StringBuilder(name.Length);
			foreach (char ch in name)
			{
				byte code = (byte)ch;
				if (code > 32 && code < 127)
				{
					switch (code)
					{
						// ASCII codes of % ( ) / < > [ ] { }, which are escaped even though they
						// are printable.
						case 37:
						case 40:
						case 41:
						case 47:
						case 60:
						case 62:
						case 91:
						case 93:
						case 123:
						case 125:
							builder.AppendFormat(EncodedStringTable.DecodeAt16064Len18(), code);
							break;
						default:
							builder.Append(ch);
							break;
					}
				}
				else
				{
					builder.AppendFormat(EncodedStringTable.DecodeAt16064Len18(), code);
				}
			}
			return builder.ToString();
		}

		/// <summary>
		/// Replaces each '#' and the two hex digits after it with the character of that byte, so
		/// "A#20B" becomes "A B". If the two characters are not hex, or fewer than two remain, the
		/// exception is caught, a fixed string is appended in place of the '#', and scanning
		/// resumes right after it.
		/// </summary>
		internal static string DecodeNameEscapes(string name)
		{
			int index = name.IndexOf('#');
			if (index < 0)
			{
				return name;
			}
			// Capacity assumes at least one three-character escape shrinks to one character.
			StringBuilder builder = new StringBuilder(name.Length - 2);
			int start = 0;
			do
			{
				builder.Append(name.Substring(start, index - start));
				try
				{
					builder.Append((char)byte.Parse(name.Substring(index + 1, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
					start = index + 3;
				}
				catch
				{
					builder.Append(EncodedStringTable.DecodeAt2028Len2());
					start = index + 1;
				}
				index = name.IndexOf('#', start);
			}
			while (index > 0);
			builder.Append(name.Substring(start));
			return builder.ToString();
		}

		/// <summary>
		/// Reads the digits as a decimal number and then reinterprets each decimal digit as an
		/// octal digit. For example, "101" parses as 101 and becomes 1 + 0*8 + 1*64 = 65. The
		/// result is cut to 16 bits.
		/// </summary>
		private static bool TryParseOctal(string text, out ushort value)
		{
			int number;
			if (!PdfNumberParser.TryParseInt(text, out number))
			{
				value = 0;
				return false;
			}
			int result = 0;
			int factor = 1;
			do
			{
				result += number % 10 * factor;
				number /= 10;
				factor *= 8;
			}
			while (number != 0);
			value = (ushort)result;
			return true;
		}

		/// <summary>
		/// Reverse of TryParseOctal: builds an int whose decimal digits are the octal digits. For
		/// example, 65 gives remainders 1, 0, 1 and so the int 101. EscapeString asks for the
		/// padded format when a digit follows the escaped character.
		/// </summary>
		private static string ToOctal(ushort value, bool padded)
		{
			int result = 0;
			int factor = 1;
			do
			{
				result += value % 8 * factor;
				value /= 8;
				factor *= 10;
			}
			while (value != 0);
			if (padded)
			{
				return string.Format(CultureInfo.InvariantCulture, EncodedStringTable.DecodeAt14998Len16(), result);
			}
			return result.ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Counts the line break starting at index: 2 for "\r\n" or "\n\r", 1 for a lone '\r' or
		/// '\n', and 0 for anything else or when index is past the end.
		/// </summary>
		private static int GetLineBreakLength(string text, int index)
		{
			if (index >= text.Length)
			{
				return 0;
			}
			if (text[index] == '\n')
			{
				if (index + 1 < text.Length && text[index + 1] == '\r')
				{
					return 2;
				}
				return 1;
			}
			else
			{
				if (text[index] == '\r')
				{
					if (index + 1 < text.Length && text[index + 1] == '\n')
					{
						return 2;
					}
					return 1;
				}
				return 0;
			}
		}

		/// <summary>
		/// Matches parentheses with a stack and returns their positions sorted in ascending order.
		/// A ')' with no open '(' is ignored, and a '(' left unmatched is never listed. For
		/// example, "a(b)c)" gives [1, 3].
		/// </summary>
		private static int[] FindParenthesisPairs(string text)
		{
			Stack openings = new Stack();
			ArrayList positions = new ArrayList();

			for (int i = 0, imax = text.Length; i < imax; ++i)
			{
				if (text[i] == '(')
				{
					openings.Push(i);
				}
				else if (text[i] == ')' && openings.Count != 0)
				{
					positions.Add(openings.Pop());
					positions.Add(i);
				}
			}
			positions.Sort();
			int[] result = new int[positions.Count];
			Array.Copy(positions.ToArray(), result, result.Length);
			return result;
		}

		/// <summary>
		/// Turns backslash escapes back into characters and copies text between escapes unchanged.
		/// If the unescaped result starts with the two marker characters, it goes through
		/// DecodeUtf16Text.
		/// </summary>
		internal static string UnescapeString(string text)
		{
			int length = text.Length;
			int index = text.IndexOf('\\');
			if (index >= 0)
			{
				StringBuilder builder = new StringBuilder(length);
				int start = 0;
				
				do
				{
					builder.Append(text.Substring(start, index - start));
					int lineBreak = GetLineBreakLength(text, index + 1);
					// A backslash followed by a line break is a line continuation: both are
					// dropped.
					if (lineBreak > 0)
					{
						start = index + 1 + lineBreak;
					}
					else
					{
						// A backslash at the very end is kept, because start stays on it and the
						// tail is appended after the loop.
						if (index + 1 == length)
						{
							start = index;
							break;
						}
						switch (text[index + 1])
						{
						case '(':
						case ')':
						case '\\':
							builder.Append(text[index + 1]);
							start = index + 2;
							break;
						case 'b':
							builder.Append('\b');
							start = index + 2;
							break;
						case 'n':
							builder.Append('\n');
							start = index + 2;
							break;
						case 'r':
							builder.Append('\r');
							start = index + 2;
							break;
						case 't':
							builder.Append('\t');
							start = index + 2;
							break;
						case 'f':
							builder.Append('\f');
							start = index + 2;
							break;
						// Takes up to three digits as an octal code, so "\101" gives 'A'. Any
						// other character after the backslash drops only the backslash, and that
						// character is copied with the next chunk.
						default:
							int digits = 0;
							while (digits < 3 && index + 1 + digits < length && char.IsDigit(text, index + 1 + digits))
							{
								digits++;
							}
							ushort code;
							if (digits > 0 && TryParseOctal(text.Substring(index + 1, digits), out code))
							{
								builder.Append((char)code);
								start = index + digits + 1;
							}
							else
							{
								start = index + 1;
							}
							break;
						}
					}
					if (start >= length)
					{
						break;
					}
					index = text.IndexOf('\\', start);
				}
				while (index > 0);

				if (start < length)
				{
					builder.Append(text.Substring(start));
				}
				
				text = builder.ToString();
			}
			
			// Checks the original length so that a single character cannot be read as the
			// two-character marker.
			if (length > 1 && text[0] == '\u044E' && text[1] == '\u044F')
			{
                return DecodeUtf16Text(text);
			}
			return text;
		}

		/// <summary>
		/// Escapes a string for a PDF literal. Named control characters and the backslash become
		/// table strings. Parentheses get a backslash only when they have no matching partner.
		/// Other control characters and chars above 127 become a backslash plus the octal value of
		/// their low byte.
		/// </summary>
		internal static string EscapeString(string text)
		{
			StringBuilder builder = new StringBuilder(text.Length);
			int pairIndex = 0;
			int[] pairs = null;

            for (int i = 0; i < text.Length; i++)
			{
				bool handled = true;
				switch (text[i])
				{
				case '\n':
					builder.Append(EncodedStringTable.DecodeAt4276Len4());
					break;
                case '\r':
					builder.Append(EncodedStringTable.DecodeAt1586Len4());
					break;
				case '\t':
					builder.Append(EncodedStringTable.DecodeAt14386Len4());
					break;
				case '\b':
					builder.Append(EncodedStringTable.DecodeAt17994Len4());
					break;
				case '\f':
					builder.Append(EncodedStringTable.DecodeAt8272Len4());
					break;
				case '(':
				case ')':
					if (pairs == null)
					{
						// The pair positions are computed lazily, only when the first parenthesis
						// is seen.
						pairs = PdfText.FindParenthesisPairs(text);
					}
					bool paired = false;
					// Pair positions are sorted and i only grows, so the search can resume at the
					// last match instead of starting over.
					for (int j = pairIndex; j < pairs.Length; j++)
					{
						if (pairs[j] == i)
						{
							paired = true;
							pairIndex = j;
							break;
						}
					}
					if (!paired)
					{
						builder.Append('\\');
					}
                    builder.Append(text[i]);
                    break;
				default:
					if (text[i] == '\\')
					{
						builder.Append(EncodedStringTable.DecodeAt14492Len4());
						break;
					}
					handled = false;
					break;
				}
				if (!handled)
				{
					if (Char.IsControl(text, i) || text[i] > 127)
					{
						builder.Append('\\');
                        // Only the low byte is encoded. For example, 'é' (233) becomes \351,
                        // because 3*64 + 5*8 + 1 = 233.
                        builder.Append(PdfText.ToOctal((byte)text[i], i + 1 < text.Length && char.IsDigit(text, i + 1)));
					}
					else
					{
						builder.Append(text[i]);
					}
				}
			}
			return builder.ToString();
		}

		/// <summary>
		/// Formats the date with DateFormat and then rewrites its offset part in place. When
		/// character 16 is '+' and characters 17, 18, 20 and 21 read "0", "1", "0", "0", seven
		/// characters from 16 are replaced by a fixed string. Any other '+' offset has its
		/// two-digit hour reformatted. A non-'+' text has character 19 replaced.
		/// </summary>
		internal static string FormatDate(DateTime date)
		{
			string text = date.ToString(DateFormat, CultureInfo.InvariantCulture);
			if (text[16] == '+')
			{
				if (text[17] == '0' && text[18] == '1' && text[20] == '0' && text[21] == '0')
				{
					text = text.Remove(16, 7);
					text = text.Insert(16, EncodedStringTable.DecodeAt6622Len2());
				}
				else
				{
					string hoursText = text.Substring(17, 2);
					byte hours = byte.Parse(hoursText, CultureInfo.InvariantCulture);
					text = text.Remove(17, 3);
					text = text.Insert(17,string.Format(CultureInfo.InvariantCulture, EncodedStringTable.DecodeAt21226Len18(), hours));
				}
			}
			else
			{
				text = text.Remove(19, 1);
				text = text.Insert(19, EncodedStringTable.DecodeAt4484Len2());
			}
			return text;
		}

		/// <summary>
		/// Any failure, including empty or null text, returns DateTime.MinValue, because every
		/// exception is caught.
		/// </summary>
		internal static DateTime ParseDate(PdfDocument document, string text)
		{
			DateTime  result;
            try
			{
				if (text == null || text == "")
                {
					return DateTime.MinValue;
                }
				result = DateTime.MinValue;
				int templateLength = PdfText.DateTemplate.Length;
				int length = text.Length;
				if (length != templateLength)
				{
					// Inputs whose length differs from the template and that end in one of two
					// fixed endings go to ParseShortDate instead.
					string ending = text.Substring(text.Length - 2, 2);
					if (ending == EncodedStringTable.DecodeAt12858Len4() || ending == EncodedStringTable.DecodeAt11728Len4())
					{
						return ParseShortDate(text);
					}
				}
				if (length != templateLength)
				{
					if (length < 4)
					{
						return result;
					}
					// Text that does not start with 'D' gets a prefix: 2 characters when text[1]
					// is not ':', otherwise 1. length is adjusted to match.
					if (text[0] != 'D')
					{
						if (text[1] != ':')
						{
							text = text.Insert(0, EncodedStringTable.DecodeAt12144Len4());
							length += 2;
						}
						else
						{
							text = text.Insert(0, EncodedStringTable.DecodeAt0Len2());
							length += 1;
						}
					}
					// Text that is still short is cut before its last character, or its last two
					// when the one before the end is 'Z'. The rest is then filled from
					// DateTemplate at the same position. If the cut point is beyond the template,
					// the exception ends in MinValue.
					if (length != templateLength)
					{
						int cut;
						if (text[length - 2] == 'Z')
						{
							cut = length - 2;
						}
						else
						{
							cut = length - 1;
						}
						text = text.Substring(0, cut);
						text = text.Insert(cut, PdfText.DateTemplate.Substring(cut));
					}
				}
				// Rewrites the offset part the same way FormatDate does before the exact parse.
				if (text[16] == '+')
				{
					string hoursText = text.Substring(17, 2);
					byte hours = byte.Parse(hoursText, CultureInfo.InvariantCulture);
					text = text.Remove(17, 3);
					text = text.Insert(17, string.Format(CultureInfo.InvariantCulture, EncodedStringTable.DecodeAt12124Len20(), hours));
				}
				else
				{
					text = text.Remove(19, 1);
					text = text.Insert(19, EncodedStringTable.LoadText016());
				}
				result = DateTime.ParseExact(text, DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None);
				return result;
			}
            catch
			{
                return DateTime.MinValue;
			}
		}

		/// <summary>
		/// Parses with one exact format and a specific culture, both from the table. Exceptions
		/// reach the caller; from ParseDate they end in MinValue.
		/// </summary>
		private static DateTime ParseShortDate(string text)
		{
			return DateTime.ParseExact(text, EncodedStringTable.DecodeAt166Len2(), CultureInfo.CreateSpecificCulture(EncodedStringTable.DecodeAt8086Len10()), DateTimeStyles.None);
		}

		/// <summary>
		/// Looks for an 8-byte language escape: 0, 27, four language bytes, 0, 27. Only positions
		/// where all eight bytes lie inside the array are checked.
		/// </summary>
		private static bool FindLanguageEscape(byte[] bytes, int start, int count, out byte[] language, out int escapeStart, out int escapeEnd)
		{
			// A start beyond the array returns not found. The search end is clamped to the array
			// length.
			if (start <= bytes.Length - 1)
			{
				int end = start + count;
				if (end > bytes.Length)
				{
					end = bytes.Length;
				}
				for (int i = start; i < end && i + 7 < bytes.Length; i++)
				{
					if (bytes[i] == 0 && bytes[i + 1] == 27 && bytes[i + 6] == 0 && bytes[i + 7] == 27)
					{
						language = new byte[4];
						for (int j = 0; j < 4; j++)
						{
							language[j] = bytes[i + 2 + j];
						}
						escapeStart = i;
						escapeEnd = i + 8;
						return true;
					}
				}
			}
			language = null;
			escapeStart = -1;
			escapeEnd = -1;
			return false;
		}

        /// <summary>
        /// [Warning] This method is a scaled down UTF-16BE encoding decoder.
        /// It assumes that all input has an encoding byte order masker which could contain escape sequences.
        /// See ISO 32000-1:2008 for reference.
        /// </summary>
		internal static string DecodeUtf16Text(string text)
		{
			// Code page 1251 turns each char back into one byte. Bytes from index 2 on are then
			// read as big-endian UTF-16, and an 8-byte language escape, if one is found, is cut
			// out of the middle.
			System.Text.Encoding cyrillic = System.Text.Encoding.GetEncoding(1251);
			byte[] bytes = cyrillic.GetBytes(text);
			int escapeStart;
			int escapeEnd;
			byte[] language;
			if (FindLanguageEscape(bytes, 2, bytes.Length - 2, out language, out escapeStart, out escapeEnd))
			{
				return System.Text.Encoding.BigEndianUnicode.GetString(bytes, 2, escapeStart - 2) + System.Text.Encoding.BigEndianUnicode.GetString(bytes, escapeEnd, bytes.Length - escapeEnd);
			}

			return System.Text.Encoding.BigEndianUnicode.GetString(bytes, 2, bytes.Length - 2);
		}

		/// <summary>
		/// Appends each byte using a format string from the table. An empty array gives an empty
		/// string.
		/// </summary>
		internal static string ToHexString(byte[] bytes)
		{
			StringBuilder builder = new StringBuilder();
			for (int i = 0; i < bytes.Length; i++)
			{
				builder.Append(bytes[i].ToString(EncodedStringTable.LoadText307(), CultureInfo.InvariantCulture));
			}

			return builder.ToString();
		}

		internal static byte[] FromHexString(string text)
		{
            
			byte[] result;
        
            try
			{
				// Odd-length input is padded with a table string before each pair of characters is
				// read as a base-16 byte.
				if (text.Length % 2 != 0)
				{
					text += EncodedStringTable.DecodeAt110Len2();
				}
				byte[] bytes = new byte[text.Length / 2];
                for (int i = 0; i < bytes.Length; i++)
                {
					bytes[i] = Convert.ToByte(text.Substring(i * 2, 2), 16);
                }
                result = bytes;
			}
            catch (Exception)
			{
                // Any exception, including null input or a non-hex pair, gives null instead of a
                // partial array.
                result = null;
			}
			return result;
		}

		/// <summary>
		/// An empty rectangle gives null. Otherwise the array holds four reals in the order Left,
		/// Top, Right, Bottom.
		/// </summary>
		internal static PdfArray ToPdfRectangle(RectangleF rectangle)
		{
			if (rectangle.IsEmpty)
			{
				return null;
			}
			PdfArray array = new PdfArray();
			array.Add(new PdfReal(rectangle.Left));
			array.Add(new PdfReal(rectangle.Top));
			array.Add(new PdfReal(rectangle.Right));
			array.Add(new PdfReal(rectangle.Bottom));
			return array;
		}

        #endregion

        #region Fields

        /// <summary>
        /// DateFormat drives both formatting and ParseExact. DateTemplate's length is the expected
        /// full date length, and its tail fills in missing trailing fields.
        /// </summary>
        private static readonly string DateFormat = EncodedStringTable.DecodeAt10812Len50();

		private static readonly string DateTemplate = EncodedStringTable.DecodeAt12144Len46();

        #endregion
    }
}
