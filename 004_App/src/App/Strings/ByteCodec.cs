/*
 * Low-level helpers shared by the PDF object parsers and the inflate code. They cover byte/char
 * conversion that maps each byte to the char with the same code, big-endian integer packing with
 * an offset held by the caller, element-wise array comparison, stream copying and reading, and
 * strict decimal and hex-digit parsing. Every method is static and keeps no state.
 * Read/WriteBigEndian advance the ref offset, so successive calls walk through one buffer.
 * ParseInt and ParseLong wrap the Try variants and turn a false result into FormatException.
 */
using System;
using System.IO;

namespace App.Strings
{
	internal class ByteCodec
	{
		internal static string BytesToString(byte[] bytes)
		{
			char[] array = new char[bytes.Length];
			for (int i = 0; i < bytes.Length; i++)
			{
				array[i] = (char)bytes[i];
			}
			return new string(array);
		}

		internal static byte[] StringToBytes(string text)
		{
			byte[] array = new byte[text.Length];
			for (int i = 0; i < text.Length; i++)
			{
				array[i] = (byte)text[i];
			}
			return array;
		}

		/// <summary>
		/// Throws ArgumentException when called with no arrays. Otherwise it sizes the result to
		/// the summed lengths, then copies each array in argument order, so {1,2} and {3} give
		/// {1,2,3}.
		/// </summary>
		internal static byte[] ConcatBytes(params byte[][] arrays)
		{
			if (arrays.Length == 0)
			{
				throw new ArgumentException();
			}
			int totalLength = 0;
			for (int i = 0; i < arrays.Length; i++)
			{
				totalLength += arrays[i].Length;
			}
			byte[] array = new byte[totalLength];
			int position = 0;
			for (int i = 0; i < arrays.Length; i++)
			{
				arrays[i].CopyTo(array, position);
				position += arrays[i].Length;
			}
			return array;
		}

		/// <summary>
		/// Writes the low size bytes of value, most significant first, at offset and then advances
		/// offset by size. For value 0x1234 and size 2 the bytes are 0x12, 0x34.
		/// </summary>
		internal static void WriteBigEndian(byte[] buffer, int value, int size, ref int offset)
		{
			if (size == 1)
			{
				buffer[offset++] = (byte)value;
			}
			else
			{
				int lastIndex = size - 1;
				for (int i = 0; i < size; i++)
				{
					buffer[offset + i] = (byte)(value >> (lastIndex - i) * 8);
				}
				offset += size;
			}
		}

		/// <summary>
		/// Bytes 0x12, 0x34 read with size 2 give 0x1234, and offset moves on by 2. The size 1 path
		/// returns the byte as an unsigned value from 0 to 255.
		/// </summary>
		internal static int ReadBigEndian(byte[] buffer, int size, ref int offset)
		{
			int result;
			if (size == 1)
			{
				result = buffer[offset++];
			}
			else
			{
				int value = 0;
				int lastIndex = size - 1;
				for (int i = 0; i < size; i++)
				{
					value |= buffer[offset + i] << (lastIndex - i) * 8;
				}
				offset += size;
				result = value;
			}
			return result;
		}

		/// <summary>
		/// Only ASCII letters and digits count, so accented letters return false.
		/// </summary>
		internal static bool IsAlphaNumeric(char c)
		{
			return (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9');
		}

		/// <summary>
		/// Rewinds the source first, so the source must be seekable and is copied whole whatever
		/// its current position. The destination is written from its own position in 4096-byte
		/// chunks until Read returns 0.
		/// </summary>
		internal static void CopyStream(Stream source, Stream destination)
		{
			source.Seek(0L, SeekOrigin.Begin);
			byte[] array = new byte[4096];
			int count;
			while ((count = source.Read(array, 0, array.Length)) > 0)
			{
				destination.Write(array, 0, count);
			}
		}

		/// <summary>
		/// Lengths are compared first, then elements in order, returning false at the first
		/// difference; two empty arrays are equal. Because != is used, a NaN element makes the
		/// arrays unequal even against itself, while 0.0 and -0.0 match.
		/// </summary>
		internal static bool DoubleArraysEqual(double[] first, double[] second)
		{
			bool result;
			if (first.Length != second.Length)
			{
				result = false;
			}
			else
			{
				for (int i = 0; i < first.Length; i++)
				{
					if (first[i] != second[i])
					{
						result = false;
						return result;
					}
				}
				result = true;
			}
			return result;
		}

		/// <summary>
		/// Length check first, then a byte-by-byte comparison that returns at the first mismatch.
		/// </summary>
		internal static bool ByteArraysEqual(byte[] first, byte[] second)
		{
			bool result;
			if (first.Length != second.Length)
			{
				result = false;
			}
			else
			{
				for (int i = 0; i < first.Length; i++)
				{
					if (first[i] != second[i])
					{
						result = false;
						return result;
					}
				}
				result = true;
			}
			return result;
		}

		/// <summary>
		/// Same rule as DoubleArraysEqual, including NaN never matching.
		/// </summary>
		internal static bool FloatArraysEqual(float[] first, float[] second)
		{
			bool result;
			if (first.Length != second.Length)
			{
				result = false;
			}
			else
			{
				for (int i = 0; i < first.Length; i++)
				{
					if (first[i] != second[i])
					{
						result = false;
						return result;
					}
				}
				result = true;
			}
			return result;
		}

		internal static int ParseInt(string text)
		{
			int result;
			if (!ByteCodec.TryParseInt(text, out result))
			{
				throw new FormatException();
			}
			return result;
		}

		/// <summary>
		/// Accepts an optional leading '+' or '-' followed by decimal digits only; whitespace or
		/// any other character returns false. For "-42" the loop builds 4, then 42, and the sign
		/// step gives -42. A lone digit takes the shortcut at the top.
		/// </summary>
		internal static bool TryParseInt(string text, out int value)
		{
			if (text.Length == 1 && text[0] >= '0' && text[0] <= '9')
			{
				value = text[0] - '0';
				return true;
			}
			value = 0;
			if (text.Length == 0)
			{
				return false;
			}
			int position = 0;
			bool negative = false;
			if (text[0] == '+')
			{
				position++;
			}
			else if (text[0] == '-')
			{
				position++;
				negative = true;
			}
			while (position < text.Length)
			{
				char c = text[position++];
				if (c < '0' || c > '9')
				{
					return false;
				}
				value = value * 10 + (c - '0');
			}
			if (negative)
			{
				value = -value;
			}
			return true;
		}

		internal static long ParseLong(string text)
		{
			long result;
			if (!ByteCodec.TryParseLong(text, out result))
			{
				throw new FormatException();
			}
			return result;
		}

		/// <summary>
		/// Same grammar as TryParseInt, but it accumulates in a long and has no single-digit
		/// shortcut.
		/// </summary>
		internal static bool TryParseLong(string text, out long value)
		{
			value = 0L;
			if (text.Length == 0)
			{
				return false;
			}
			int position = 0;
			bool negative = false;
			if (text[0] == '+')
			{
				position++;
			}
			else if (text[0] == '-')
			{
				position++;
				negative = true;
			}
			while (position < text.Length)
			{
				char c = text[position++];
				if (c < '0' || c > '9')
				{
					return false;
				}
				value = value * 10L + (c - '0');
			}
			if (negative)
			{
				value = -value;
			}
			return true;
		}

		/// <summary>
		/// Maps '0'–'9', 'a'–'f' and 'A'–'F' to 0–15 and every other char to 255, so callers test
		/// the result against 15 to detect a non-hex character.
		/// </summary>
		internal static byte HexDigitValue(char c)
		{
			byte result;
			switch (c)
			{
			case '0':
				result = 0;
				break;
			case '1':
				result = 1;
				break;
			case '2':
				result = 2;
				break;
			case '3':
				result = 3;
				break;
			case '4':
				result = 4;
				break;
			case '5':
				result = 5;
				break;
			case '6':
				result = 6;
				break;
			case '7':
				result = 7;
				break;
			case '8':
				result = 8;
				break;
			case '9':
				result = 9;
				break;
			default:
				switch (c)
				{
				case 'A':
				case 'a':
					result = 10;
					break;
				case 'B':
				case 'b':
					result = 11;
					break;
				case 'C':
				case 'c':
					result = 12;
					break;
				case 'D':
				case 'd':
					result = 13;
					break;
				case 'E':
				case 'e':
					result = 14;
					break;
				case 'F':
				case 'f':
					result = 15;
					break;
				default:
					result = byte.MaxValue;
					break;
				}
				break;
			}
			return result;
		}

		// Read the contents of the stream into a byte array.
		// This is thread safe!
		internal static byte[] ReadAllBytes(Stream stream)
		{
			// The array is sized from Length before the lock is taken. Inside the lock the
			// position is saved, the stream is read from its start with a single Read call, and
			// the saved position is restored.
			byte[] array = new byte[stream.Length];
			lock (stream)
			{
				long position = stream.Position;
				stream.Position = 0L;
				stream.Read(array, 0, array.Length);
				stream.Position = position;
			}
			return array;
		}
	}
}
