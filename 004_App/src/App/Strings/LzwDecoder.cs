/*
 * Decompresses LZW data, reading codes most significant bit first with 256 as the clear code and
 * 257 as the end code, and writes to either an array or a stream. The dictionary is two 4096-entry
 * arrays mapping each code to a prefix code and a last byte, with codes 0 to 255 as single-byte
 * roots; an entry's bytes are found by walking prefixes back to a root. Both decompress methods
 * reset all read state, so one instance can be reused.
 */
using System.IO;

namespace App.Strings
{
	internal class LzwDecoder
	{
		private const int ClearCode = 256;

		private const int EndOfInformation = 257;

		private int[] prefixes;

		private int[] suffixes;

		private int nextCode;

		private byte[] input;

		private byte[] outputArray;

		private Stream outputStream;

		private int inputPos;

		private int outputPos;

		private int codeLength;

		private int bitCount;

		private int bitBuffer;

		private int[] masks = new int[]
		{
			0,
			1,
			3,
			7,
			15,
			31,
			63,
			127,
			255,
			511,
			1023,
			2047,
			4095,
			8191,
			16383
		};

		/// <summary>
		/// Code width grows to 10, 11 and 12 as nextCode reaches 511, 1023 and 2047; the repeated
		/// 2047 keeps limitIndex in range and cannot match again, so the width stays at 12.
		/// </summary>
		private int[] codeLengthLimits = new int[]
		{
			511,
			1023,
			2047,
			2047
		};

		private int limitIndex;

		internal LzwDecoder()
		{
			prefixes = new int[4096];
			suffixes = new int[4096];
			for (int i = 0; i < 256; i++)
			{
				prefixes[i] = -1;
				suffixes[i] = i;
			}
			prefixes[256] = 1;
			suffixes[256] = 0;
			prefixes[257] = 1;
			suffixes[257] = 1;
		}

		internal int DecompressToArray(byte[] data, int length, byte[] output)
		{
			input = data;
			inputPos = 0;
			outputArray = output;
			outputPos = 0;
			codeLength = 9;
			limitIndex = 0;
			bitCount = 0;
			bitBuffer = 0;
			nextCode = 258;
			int previous = 0;
			while (inputPos < length)
			{
				int code = this.ReadCode();
				if (code == 257)
				{
					break;
				}
				if (code == 256)
				{
					// A clear code in the last input byte ends the array version, while the stream
					// version still reads one more code.
					if (inputPos == length)
					{
						break;
					}
					this.ResetTable();
					code = this.ReadCode();
					if (code == 257)
					{
						break;
					}
					if (!this.IsKnownCode(code))
					{
						break;
					}
					this.WriteToArray(code);
				}
				else if (this.IsKnownCode(code))
				{
					this.AddEntry(previous, this.GetFirstByte(code));
					this.WriteToArray(code);
				}
				else if (code == nextCode)
				{
					// A code not yet in the table is previous plus the first byte of previous; it
					// is added first, so nextCode - 1 names it when written.
					this.AddEntry(previous, this.GetFirstByte(previous));
					this.WriteToArray(nextCode - 1);
				}
				else
				{
					break;
				}
				previous = code;
			}
			return outputPos;
		}

		internal int DecompressToStream(byte[] data, int length, Stream output)
		{
			input = data;
			inputPos = 0;
			outputStream = output;
			outputPos = 0;
			codeLength = 9;
			limitIndex = 0;
			bitCount = 0;
			bitBuffer = 0;
			nextCode = 258;
			int previous = 0;
			while (inputPos < length)
			{
				int code = this.ReadCode();
				if (code == 257)
				{
					break;
				}
				if (code == 256)
				{
					this.ResetTable();
					code = this.ReadCode();
					if (code == 257)
					{
						break;
					}
					if (!this.IsKnownCode(code))
					{
						break;
					}
					this.WriteToStream(code);
				}
				else if (this.IsKnownCode(code))
				{
					this.AddEntry(previous, this.GetFirstByte(code));
					this.WriteToStream(code);
				}
				else if (code == nextCode)
				{
					this.AddEntry(previous, this.GetFirstByte(previous));
					this.WriteToStream(nextCode - 1);
				}
				else
				{
					break;
				}
				previous = code;
			}
			return outputPos;
		}

		private void ResetTable()
		{
			nextCode = 258;
			codeLength = 9;
			limitIndex = 0;
		}

		private int ReadCode()
		{
			// Loads whole bytes until codeLength bits are buffered, takes the top codeLength bits
			// and masks them off; a 9-bit code from two fresh bytes leaves 7 bits.
			for (int shift = bitCount - codeLength; shift < 0; shift = bitCount - codeLength)
			{
				bitBuffer <<= 8;
				bitBuffer += input[inputPos++];
				bitCount += 8;
			}
			int result = bitBuffer >> bitCount - codeLength;
			bitBuffer &= masks[bitCount - codeLength];
			bitCount -= codeLength;
			return result;
		}

		private bool IsKnownCode(int code)
		{
			return code < nextCode;
		}

		private void AddEntry(int prefix, int suffix)
		{
			// The table stops at 4096 entries; later codes are still read but add nothing.
			if (nextCode >= prefixes.Length)
			{
				return;
			}
			prefixes[nextCode] = prefix;
			suffixes[nextCode] = suffix;
			nextCode++;
			if (nextCode == codeLengthLimits[limitIndex])
			{
				codeLength++;
				limitIndex++;
			}
		}

		/// <summary>
		/// Recurses to the root first so bytes come out in order; bytes past the end of output are
		/// dropped and not counted.
		/// </summary>
		internal void WriteToArray(int code)
		{
			int prefix = prefixes[code];
			if (prefix >= 0)
			{
				this.WriteToArray(prefix);
			}
			if (outputPos < outputArray.Length)
			{
				outputArray[outputPos++] = (byte)suffixes[code];
			}
		}

		internal void WriteToStream(int code)
		{
			int prefix = prefixes[code];
			if (prefix >= 0)
			{
				this.WriteToStream(prefix);
			}
			outputStream.WriteByte((byte)suffixes[code]);
			outputPos++;
		}

		internal int GetFirstByte(int code)
		{
			int prefix = prefixes[code];
			return (prefix < 0) ? suffixes[code] : this.GetFirstByte(prefix);
		}
	}
}
