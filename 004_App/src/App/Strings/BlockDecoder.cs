/*
 * Decodes rows of a bilevel image coded with the pass, horizontal and vertical mode codes of CCITT
 * two-dimensional coding into an OutputBuffer's row buffer. A subclass's Decode calls
 * CreateBitReader, which allocates the reference and coding lines, and then calls DecodeBlock
 * until it reports finished. DecodeBlock reads each mode code and hands it to PassMode,
 * VerticalMode or HorizontalMode. These emit runs through EmitRun into the row and codingLine,
 * then move a0 and recompute b1 and b2 on referenceLine. At each line end the lines swap and
 * FinishSegment pads and flushes the row; color 0 is written as 1 bits.
 */
using System;
using System.Collections.Generic;

namespace App.Strings
{
	internal abstract class BlockDecoder
	{
		private const uint HighBit = 2147483648u;

		private const byte ColorZero = 0;

		private const byte ColorOne = 1;

		/// <summary>
		/// Input bits not yet loaded beyond the 32-bit window; it goes negative near the end, and
		/// input counts as exhausted at -31 or below.
		/// </summary>
		private int bitsRemaining;

		private int width;

		private int rowCount;

		private OutputBuffer output;

		private int currentRow;

		private byte[] rowBuffer;

		private readonly int lastByteIndex;

		/// <summary>
		/// Write cursor in rowBuffer: byte index, bit within that byte counted from the most
		/// significant bit, and pixels written in the current row.
		/// </summary>
		private int bytePos;

		private int bitPos;

		private int pixelPos;

		private readonly Dictionary<uint, RunCode>[] blackCodes;

		private readonly Dictionary<uint, RunCode>[] whiteCodes;

		private readonly Dictionary<uint, RunCode>[] extendedMakeupCodes;

		/// <summary>
		/// Colors of the previous line, one byte per pixel plus a spare entry; b1 and b2 are
		/// searched in it.
		/// </summary>
		private byte[] referenceLine;

		private byte[] codingLine;

		private byte currentColor;

		/// <summary>
		/// a0 is the current coding position; b1 and b2 are the next two color changes after it on
		/// the reference line.
		/// </summary>
		private int a0;

		private int b1;

		private int b2;

		/// <summary>
		/// Length skipped by pass mode, written out together with the next emitted run.
		/// </summary>
		private int pendingRun;

		private int codingPos;

		private byte[] inputData;

		private int inputOffset;

		private bool isAligned;

		internal abstract int Decode();

		internal BlockDecoder(byte[] data, int offset, bool aligned, int lineWidth, int rows, OutputBuffer target)
		{
			inputData = data;
			inputOffset = offset;
			isAligned = aligned;
			width = lineWidth;
			rowCount = rows;
			output = target;
			rowBuffer = target.Buffer();
			bytePos = 0;
			bitPos = 0;
			pixelPos = 0;
			blackCodes = CcittDecodeTables.bvy().blackCodes;
			whiteCodes = CcittDecodeTables.bvy().whiteCodes;
			extendedMakeupCodes = CcittDecodeTables.bvy().extendedMakeupCodes;
			lastByteIndex = target.Capacity() - 1;
		}

		internal byte[] InputData()
		{
			return inputData;
		}

		internal int InputOffset()
		{
			return inputOffset;
		}

		internal bool IsAligned()
		{
			return isAligned;
		}

		internal BitReader CreateBitReader(byte[] data, int offset)
		{
			// New arrays are all zeros, so the first line is coded against a line of color 0.
			referenceLine = new byte[width + 1];
			codingLine = new byte[width + 1];
			codingPos = 0;
			FindChangesForZero(0);
			pendingRun = 0;
			// Counts only bits past the first 32: 10 bytes from offset 0 give 80 - 32 = 48.
			bitsRemaining = (data.Length - offset) * 8 - 32;
			return BitReader.bya(data, offset, data.Length, false);
		}

		internal bool TryRefill(BitReader reader, ref uint bits, ref int bitOffset)
		{
			// With enough input, consumed bits are dropped normally; otherwise ConsumeBitsSafe is
			// used until the deficit reaches 31 bits, after which this returns false.
			if (bitsRemaining >= bitOffset)
			{
				reader.ConsumeBits(bitOffset);
				bitsRemaining -= bitOffset;
				bitOffset = 0;
				bits = reader.bya();
				return true;
			}
			if (bitsRemaining > -31)
			{
				reader.ConsumeBitsSafe(bitOffset);
				bitsRemaining -= bitOffset;
				bitOffset = 0;
				bits = reader.bya();
				return true;
			}
			return false;
		}

		internal void AlignBits(BitReader reader, ref uint bits, ref int bitOffset)
		{
			// padding brings the consumed total to a byte boundary: bitsRemaining 48 and bitOffset
			// 5 give 43 % 8 = 3, so 8 bits are consumed in all.
			int padding = (bitsRemaining - bitOffset) % 8;
			if (padding != 0)
			{
				bits <<= padding;
				bitOffset += padding;
				if (bitOffset > 31)
				{
					reader.ConsumeBits(31);
					bitOffset -= 31;
					bitsRemaining -= 31;
					bits = reader.bya() << bitOffset;
				}
			}
		}

		/// <summary>
		/// Tries code lengths 2 to 13, keying on the top length bits (shift is 32 minus length),
		/// first in the color's table and then in the extended makeup table, so shorter codes win.
		/// Color 0 uses blackCodes and color 1 uses whiteCodes.
		/// </summary>
		internal bool TryFindCode(byte color, uint bits, out int length, out int runLength, out bool isTerminating)
		{
			length = 0;
			runLength = 0;
			isTerminating = false;
			if (color == 0)
			{
				length = 2;
				int shift = 30;
				while (length <= 13)
				{
					uint key = bits >> shift;
					RunCode value;
					if (blackCodes[length].TryGetValue(key, out value))
					{
						runLength = value.runLength;
						isTerminating = value.isTerminating;
						return true;
					}
					if (extendedMakeupCodes[length].TryGetValue(key, out value))
					{
						runLength = value.runLength;
						isTerminating = value.isTerminating;
						return true;
					}
					length++;
					shift--;
				}
			}
			else
			{
				length = 2;
				int shift = 30;
				while (length <= 13)
				{
					uint key2 = bits >> shift;
					RunCode value2;
					if (whiteCodes[length].TryGetValue(key2, out value2))
					{
						runLength = value2.runLength;
						isTerminating = value2.isTerminating;
						return true;
					}
					if (extendedMakeupCodes[length].TryGetValue(key2, out value2))
					{
						runLength = value2.runLength;
						isTerminating = value2.isTerminating;
						return true;
					}
					length++;
					shift--;
				}
			}
			return false;
		}

		/// <summary>
		/// Clamps count to the rest of the row, then sets the current byte from bitPos down and
		/// every byte crossed; bits past the run are set provisionally and a later FillZeros clears
		/// them. Example: bitPos 3 and count 10 set bits 3 to 7, fill the next byte, and leave
		/// bitPos 5. Returns true once the row is full.
		/// </summary>
		internal bool FillOnes(int count)
		{
			if (pixelPos + count > width)
			{
				count = width - pixelPos;
			}
			rowBuffer[bytePos] |= (byte)(255 >> bitPos);
			bitPos += count;
			while (bitPos > 7 && bytePos < lastByteIndex)
			{
				bytePos++;
				rowBuffer[bytePos] = 255;
				bitPos -= 8;
			}
			pixelPos += count;
			return pixelPos >= width;
		}

		internal bool FillZeros(int count)
		{
			if (pixelPos + count > width)
			{
				count = width - pixelPos;
			}
			// Keeps the top bitPos bits; with bitPos 0 the shift gives 65280, whose low byte 0
			// clears the whole byte.
			rowBuffer[bytePos] &= (byte)(255 << 8 - bitPos);
			bitPos += count;
			while (bitPos > 7 && bytePos < lastByteIndex)
			{
				bytePos++;
				rowBuffer[bytePos] = 0;
				bitPos -= 8;
			}
			pixelPos += count;
			return pixelPos >= width;
		}

		/// <summary>
		/// Matches when the top 11 bits are zero, consumes them and then every bit up to and
		/// including the next 1; finished is set if no 1 turns up before input runs out. Returns
		/// false and consumes nothing when the prefix does not match.
		/// </summary>
		internal bool TryDecodeDistance(BitReader reader, ref uint bits, ref int bitOffset, out bool finished)
		{
			finished = false;
			if (bits >> 21 == 0u)
			{
				bits <<= 11;
				bitOffset += 11;
				if ((bits & 2147483648u) != 0u)
				{
					bits <<= 1;
					bitOffset++;
				}
				else if (!SkipZeroBits(reader, ref bits, ref bitOffset))
				{
					finished = true;
				}
				return true;
			}
			return false;
		}

		private bool SkipZeroBits(BitReader reader, ref uint bits, ref int bitOffset)
		{
			bits <<= 1;
			bitOffset++;
			bool found = false;
			// Scans the window up to bit 31, refilling between passes, until a 1 is consumed or
			// input is exhausted.
			do
			{
				while (!found && bitOffset < 31)
				{
					found = ((bits & 2147483648u) != 0u);
					bits <<= 1;
					bitOffset++;
				}
				TryRefill(reader, ref bits, ref bitOffset);
			}
			while (!found && bitsRemaining > -31);
			return found;
		}

		internal void DecodeBlock(byte[] data, ref BitReader reader, bool finishEachLine, ref uint bits, ref int bitOffset, out bool finished)
		{
			finished = false;
			bool lineDone = false;
			while (true)
			{
				// A mode code takes up to 8 bits, so the window is reloaded once more than 24 bits
				// are used; if that fails mid-block, decoding throws.
				if (bitOffset > 24 && !TryRefill(reader, ref bits, ref bitOffset))
				{
					throw new DecodeException(BlobTextReader.ReadText217());
				}
				// codeBits counts leading zeros plus the closing 1, up to 8: 1 is vertical 0, 2
				// vertical ±1, 3 horizontal, 4 pass, 5 and 6 vertical ±2 and ±3, 7 nothing, and 8
				// zeros reaches default.
				int codeBits = 1;
				while ((bits & 2147483648u) == 0u && codeBits < 8)
				{
					bits <<= 1;
					codeBits++;
				}
				bits <<= 1;
				int position;
				switch (codeBits)
				{
				case 1:
					lineDone = VerticalMode(0);
					break;
				case 2:
					// A following 1 bit makes the offset positive and a 0 negative; that extra bit
					// is counted into codeBits.
					if ((bits & 2147483648u) != 0u)
					{
						lineDone = VerticalMode(1);
					}
					else
					{
						lineDone = VerticalMode(-1);
					}
					bits <<= 1;
					codeBits++;
					break;
				case 3:
					// HorizontalMode advances bitOffset itself, so the prefix is added now,
					// codeBits is zeroed and bits is rebuilt afterwards.
					bitOffset += codeBits;
					codeBits = 0;
					lineDone = HorizontalMode(reader, ref bitOffset);
					bits = (reader.bya() << bitOffset);
					break;
				case 4:
					lineDone = PassMode();
					break;
				case 5:
					if ((bits & 2147483648u) != 0u)
					{
						lineDone = VerticalMode(2);
					}
					else
					{
						lineDone = VerticalMode(-2);
					}
					bits <<= 1;
					codeBits++;
					break;
				case 6:
					if ((bits & 2147483648u) != 0u)
					{
						lineDone = VerticalMode(3);
					}
					else
					{
						lineDone = VerticalMode(-3);
					}
					bits <<= 1;
					codeBits++;
					break;
				case 7:
					// Nothing is decoded; the 7 bits are only consumed.
					break;
				default:
					TryRefill(reader, ref bits, ref bitOffset);
					if (currentRow == rowCount)
					{
						finished = true;
						return;
					}
					// When the top 24 bits equal 4097, decoding restarts at the byte worked out
					// below with fresh all-zero lines, or finishes if that byte is the last one or
					// beyond.
					if (bits >> 8 == 4097u)
					{
						position = data.Length * 8 - bitsRemaining;
						// E.g. 10 bytes with bitsRemaining 16 give 64, a multiple of 8, so the
						// restart byte is 64 / 8 - 1 = 7; 67 would give 8.
						if (position % 8 == 0)
						{
							position = position / 8 - 1;
						}
						else
						{
							position /= 8;
						}
						if (position < data.Length - 1)
						{
							reader = CreateBitReader(data, position);
							bits = reader.bya();
							continue;
						}
						finished = true;
						return;
					}
					if (TryDecodeDistance(reader, ref bits, ref bitOffset, out finished))
					{
						FinishSegment();
						return;
					}
					break;
				}
				if (lineDone)
				{
					if (finishEachLine)
					{
						FinishSegment();
					}
					// The finished line becomes the reference, the old reference array is reused
					// as the coding line, and b1 and b2 restart from position 0 with color 0.
					byte[] swap = referenceLine;
					referenceLine = codingLine;
					codingLine = swap;
					codingPos = 0;
					FindChangesForZero(0);
				}
				// Added only after the line handling so that AlignBits sees the full offset.
				bitOffset += codeBits;
				if (lineDone)
				{
					if (isAligned)
					{
						lineDone = false;
						AlignBits(reader, ref bits, ref bitOffset);
					}
				}
			}
		}

		/// <summary>
		/// Pads the rest of the row with color 0 (1 bits), flushes it and moves to the next row;
		/// returns true only while rows remain, and only then resets the cursor. Once all rows are
		/// done it does nothing and returns false.
		/// </summary>
		internal bool FinishSegment()
		{
			bool result;
			if (rowCount <= currentRow)
			{
				result = false;
			}
			else
			{
				if (width > pixelPos)
				{
					FillOnes(width - pixelPos);
				}
				output.Flush();
				currentRow++;
				bool lastRow = rowCount <= currentRow;
				if (lastRow)
				{
					result = false;
				}
				else
				{
					bytePos = 0;
					bitPos = 0;
					pixelPos = 0;
					result = true;
				}
			}
			return result;
		}

		/// <summary>
		/// Rebuilds referenceLine from the bits now in rowBuffer, a 1 bit giving color 0, reloading
		/// the window every 31 bits, then recomputes b1 and b2 from the line start.
		/// </summary>
		internal void ReadStoredBlock()
		{
			BitReader reader = BitReader.bya(rowBuffer, rowBuffer.Length, false);
			uint bits = reader.bya();
			int consumed = 0;
			for (int i = 0; i < width; i++)
			{
				int value;
				if ((bits & 2147483648u) != 0u)
				{
					value = 0;
				}
				else
				{
					value = 1;
				}
				referenceLine[i] = (byte)value;
				bits <<= 1;
				consumed++;
				if (consumed == 31)
				{
					reader.ConsumeBitsSafe(31);
					bits = reader.bya();
					consumed = 0;
				}
			}
			FindChangesForZero(0);
		}

		/// <summary>
		/// Returns true at the row width, which ends the line; otherwise moves a0 to position with
		/// the given color and finds the new b1 and b2.
		/// </summary>
		private bool AdvanceTo(byte color, int position)
		{
			bool result;
			if (position == width)
			{
				result = true;
			}
			else
			{
				if (color == 0)
				{
					FindChangesForZero(position);
				}
				else
				{
					FindChangesForOne(position);
				}
				result = false;
			}
			return result;
		}

		/// <summary>
		/// b1 becomes the first reference position after a0 holding color 1 and b2 the next one
		/// after it holding color 0, both capped at width; for a0 above 0 the run at a0 is skipped
		/// first. Example: reference 0,0,1,1,0 from 0 gives b1 2 and b2 4.
		/// </summary>
		private void FindChangesForZero(int start)
		{
			currentColor = 0;
			a0 = start;
			int first;
			int second;
			if (start == 0)
			{
				first = 0;
			}
			else
			{
				first = start + 1;
				if (start < width)
				{
					byte color = referenceLine[start];
					while (first < width && referenceLine[first] == color)
					{
						first++;
					}
				}
			}
			while (first < width && referenceLine[first] == 0)
			{
				first++;
			}
			if (first == width)
			{
				second = width;
			}
			else
			{
				second = first + 1;
				while (second < width && referenceLine[second] != 0)
				{
					second++;
				}
			}
			b1 = first;
			b2 = second;
		}

		/// <summary>
		/// Mirror case: b1 is the first color-0 position after the run at a0, and b2 the next
		/// color-1 position after it.
		/// </summary>
		private void FindChangesForOne(int start)
		{
			a0 = start;
			currentColor = 1;
			int first = start + 1;
			if (start < width)
			{
				byte color = referenceLine[start];
				while (first < width && referenceLine[first] == color)
				{
					first++;
				}
				while (first < width && referenceLine[first] == 1)
				{
					first++;
				}
			}
			int second;
			if (first == width)
			{
				second = width;
			}
			else
			{
				second = first + 1;
				while (second < width && referenceLine[second] != 1)
				{
					second++;
				}
			}
			b1 = first;
			b2 = second;
		}

		/// <summary>
		/// Adds and clears pendingRun, fills the row, then records the color in codingLine, capped
		/// at width + 1 entries.
		/// </summary>
		private void EmitRun(int length, byte color)
		{
			length += pendingRun;
			pendingRun = 0;
			if (color == 0)
			{
				FillOnes(length);
			}
			else
			{
				FillZeros(length);
			}
			int end = codingPos + length;
			int limit;
			if (end > width + 1)
			{
				limit = width + 1;
			}
			else
			{
				limit = end;
			}
			while (codingPos < limit)
			{
				codingLine[codingPos] = color;
				codingPos++;
			}
		}

		/// <summary>
		/// Extends the current color to b2 without writing; the distance waits in pendingRun.
		/// </summary>
		private bool PassMode()
		{
			pendingRun += b2 - a0;
			return AdvanceTo(currentColor, b2);
		}

		/// <summary>
		/// The run from a0 to b1 + offset is emitted and the color flips; a0 0, b1 5 and offset -1
		/// emit 4 pixels and move a0 to 4.
		/// </summary>
		private bool VerticalMode(int offset)
		{
			int position = b1 + offset;
			EmitRun(position - a0, currentColor);
			return AdvanceTo((byte)(currentColor ^ 1), position);
		}

		/// <summary>
		/// Decodes two runs, the first in the current color and the second in the other, each
		/// summing codes up to a terminating one; a0 then moves past both with the color unchanged.
		/// An unknown code returns false.
		/// </summary>
		private bool HorizontalMode(BitReader reader, ref int bitOffset)
		{
			byte color = currentColor;
			int codeLength = 0;
			int position = a0;
			bool isTerminating = false;
			int i = 0;
			while (i < 2)
			{
				int total = 0;
				do
				{
					// Codes are at most 13 bits, so past 18 used bits the window is reloaded to
					// keep 13 available.
					if (bitOffset > 18)
					{
						if (bitsRemaining > bitOffset)
						{
							reader.ConsumeBits(bitOffset);
						}
						else
						{
							reader.ConsumeBitsSafe(bitOffset);
						}
						bitsRemaining -= bitOffset;
						bitOffset = 0;
					}
					int runLength;
					if (!TryFindCode(color, reader.bya() << bitOffset, out codeLength, out runLength, out isTerminating))
					{
						return false;
					}
					total += runLength;
					bitOffset += codeLength;
				}
				while (!isTerminating);
				position += total;
				EmitRun(total, color);
				i++;
				color ^= 1;
			}
			return AdvanceTo(currentColor, position);
		}
	}
}
