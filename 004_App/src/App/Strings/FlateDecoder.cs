/*
 * Incremental zlib/deflate decompressor. SetInput hands compressed bytes to an InputBuffer, and
 * Read drives the Decode state machine through the zlib header, block headers, stored blocks and
 * Huffman-coded blocks, writing output into a SlidingWindow that Read drains. When input runs
 * short a step returns false without losing its place, so mode and the pending fields carry
 * decoding across calls. Output bytes feed an Adler-32 sum as they leave the window. After the
 * last block the stored checksum is read and compared, unless the decoder was built with noHeader.
 */
using System;

namespace App.Strings
{
	internal class FlateDecoder
	{
		private const int StateHeader = 0;

		private const int StateDictionary = 1;

		private const int StateBlocks = 2;

		private const int StateStoredLength1 = 3;

		private const int StateStoredLength2 = 4;

		private const int StateStored = 5;

		private const int StateDynamicHeader = 6;

		private const int StateHuffman = 7;

		private const int StateHuffmanLengthBits = 8;

		private const int StateHuffmanDistance = 9;

		private const int StateHuffmanDistanceBits = 10;

		private const int StateChecksum = 11;

		private const int StateFinished = 12;

		internal const int DefaultWindowBits = 8;

		/// <summary>
		/// Current State* constant; Decode dispatches on it.
		/// </summary>
		private int mode;

		private int readAdler;

		/// <summary>
		/// Bits still to read for the current step: 32 for a dictionary id or checksum, or the
		/// extra-bit count of a length or distance.
		/// </summary>
		private int neededBits;

		private int repeatLength;

		private int repeatDistance;

		private int storedLength;

		/// <summary>
		/// Set by the final-block flag of a block header and checked when the next block would
		/// start.
		/// </summary>
		private bool isLastBlock;

		private long totalOut;

		private long totalIn;

		private bool noHeader;

		private InputBuffer input;

		private SlidingWindow outputWindow;

		private DynamicTableReader dynamicHeader;

		private HuffmanTable literalTree;

		private HuffmanTable distanceTree;

		private Adler32Checksum adler;

		/// <summary>
		/// Indexed by length symbol minus 257 together with LengthExtraBits. Symbol 265 (index 8)
		/// gives base 11 plus 1 extra bit, so lengths 11–12; symbol 285 gives exactly 258.
		/// </summary>
		private static readonly int[] LengthBase = new int[]
		{
			3,
			4,
			5,
			6,
			7,
			8,
			9,
			10,
			11,
			13,
			15,
			17,
			19,
			23,
			27,
			31,
			35,
			43,
			51,
			59,
			67,
			83,
			99,
			115,
			131,
			163,
			195,
			227,
			258
		};

		private static readonly int[] LengthExtraBits = new int[]
		{
			0,
			0,
			0,
			0,
			0,
			0,
			0,
			0,
			1,
			1,
			1,
			1,
			2,
			2,
			2,
			2,
			3,
			3,
			3,
			3,
			4,
			4,
			4,
			4,
			5,
			5,
			5,
			5,
			0
		};

		/// <summary>
		/// Indexed by distance symbol together with DistanceExtraBits. Symbol 4 gives base 5 plus 1
		/// extra bit (distances 5–6), and symbol 29 gives 24577 plus 13 bits, up to 32768.
		/// </summary>
		private static readonly int[] DistanceBase = new int[]
		{
			1,
			2,
			3,
			4,
			5,
			7,
			9,
			13,
			17,
			25,
			33,
			49,
			65,
			97,
			129,
			193,
			257,
			385,
			513,
			769,
			1025,
			1537,
			2049,
			3073,
			4097,
			6145,
			8193,
			12289,
			16385,
			24577
		};

		private static readonly int[] DistanceExtraBits = new int[]
		{
			0,
			0,
			0,
			0,
			1,
			1,
			2,
			2,
			3,
			3,
			4,
			4,
			5,
			5,
			6,
			6,
			7,
			7,
			8,
			8,
			9,
			9,
			10,
			10,
			11,
			11,
			12,
			12,
			13,
			13
		};

		internal FlateDecoder() : this(false)
		{
		}

		/// <summary>
		/// With noHeader set, decoding starts at the block headers and both the zlib header and the
		/// trailing checksum are skipped.
		/// </summary>
		internal FlateDecoder(bool noHeader)
		{
			this.noHeader = noHeader;
			adler = new Adler32Checksum();
			input = new InputBuffer();
			outputWindow = new SlidingWindow();
			mode = (noHeader ? StateBlocks : StateHeader);
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal bool InputExhausted()
		{
			return input.caz();
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal bool IsAwaitingBits()
		{
			// True only after all four dictionary-id bytes have been read while still in the
			// dictionary state.
			return mode == StateDictionary && neededBits == 0;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal bool IsFinished()
		{
			// Finished means the trailer has been handled and every decoded byte has been taken
			// out of the window.
			return mode == StateFinished && outputWindow.GetAvailableBytes() == 0;
		}

		private bool ReadHeader()
		{
			int header = this.input.cau(16);
			bool result;
			if (header < 0)
			{
				result = false;
			}
			else
			{
				this.input.cav(16);
				// The two header bytes are swapped so the first byte becomes the high byte, as
				// zlib defines the header value. The value must be a multiple of 31 and its
				// compression-method bits must equal 8 (deflate). Bit 0x20 signals a preset
				// dictionary whose 32-bit id follows.
				header = ((header << 8 | header >> 8) & 65535);
				if (header % 31 != 0)
				{
					throw new Exception();
				}
				if ((header & 3840) != 2048)
				{
					throw new Exception();
				}
				if ((header & 32) == 0)
				{
					this.mode = StateBlocks;
				}
				else
				{
					this.mode = StateDictionary;
					this.neededBits = 32;
				}
				result = true;
			}
			return result;
		}

		private bool ReadDictionary()
		{
			// Reads the 32-bit dictionary id one byte at a time into readAdler, most significant
			// first. A short read returns false, and neededBits keeps how much is left.
			while (this.neededBits > 0)
			{
				int value = this.input.cau(8);
				if (value < 0)
				{
					return false;
				}
				this.input.cav(8);
				this.readAdler = (this.readAdler << 8 | value);
				this.neededBits -= 8;
			}
			return false;
		}

		private bool InflateHuffman()
		{
			// Decoding pauses once fewer than 258 bytes are free in the window, since one match
			// can write up to 258 bytes. Returning true then lets Read drain the window before
			// decoding continues.
			int free = this.outputWindow.GetFreeSpace();
			while (free >= 258)
			{
				if (this.mode < StateHuffman || this.mode > StateHuffmanDistanceBits)
				{
					throw new Exception();
				}
				if (this.mode == StateHuffman)
				{
					int symbol;
					// Symbols 0–255 have no bits above the low eight and are written directly as
					// literal bytes.
					while (((symbol = this.literalTree.cek(this.input)) & -256) == 0)
					{
						this.outputWindow.WriteByte(symbol);
						if (--free < 258)
						{
							return true;
						}
					}
					// Symbol 256 ends the block: the trees are dropped and control returns to
					// reading the next block header. A negative symbol means there is not yet
					// enough input for a full code.
					if (symbol < 257)
					{
						if (symbol < 0)
						{
							return false;
						}
						this.distanceTree = null;
						this.literalTree = null;
						this.mode = StateBlocks;
						return true;
					}
					// Length symbols 286 and 287 fall past the end of the tables, and the
					// resulting index error is rethrown as a plain Exception.
					try
					{
						this.repeatLength = LengthBase[symbol - 257];
						this.neededBits = LengthExtraBits[symbol - 257];
					}
					catch (Exception)
					{
						throw new Exception();
					}
					this.mode = StateHuffmanLengthBits;
				}
				// Each sub-state falls through to the next in the same pass. A short read returns
				// false, with mode recording where to resume.
				if (this.mode == StateHuffmanLengthBits)
				{
					if (this.neededBits > 0)
					{
						int extra = this.input.cau(this.neededBits);
						if (extra < 0)
						{
							return false;
						}
						this.input.cav(this.neededBits);
						this.repeatLength += extra;
					}
					this.mode = StateHuffmanDistance;
				}
				if (this.mode == StateHuffmanDistance)
				{
					int symbol = this.distanceTree.cek(this.input);
					if (symbol < 0)
					{
						return false;
					}
					try
					{
						this.repeatDistance = DistanceBase[symbol];
						this.neededBits = DistanceExtraBits[symbol];
					}
					catch (Exception)
					{
						throw new Exception();
					}
					this.mode = StateHuffmanDistanceBits;
				}
				if (this.neededBits > 0)
				{
					int extra = this.input.cau(this.neededBits);
					if (extra < 0)
					{
						return false;
					}
					this.input.cav(this.neededBits);
					this.repeatDistance += extra;
				}
				// Once both extra-bit fields are in, the match goes to the window and its length
				// is charged against the free space before the 258-byte check runs again.
				this.outputWindow.CopyMatch(this.repeatLength, this.repeatDistance);
				free -= this.repeatLength;
				this.mode = StateHuffman;
			}
			return true;
		}

		private bool ReadChecksum()
		{
			// Reads the four checksum bytes, most significant first, into readAdler, then compares
			// them with the running Adler-32 over the output.
			while (this.neededBits > 0)
			{
				int value = this.input.cau(8);
				if (value < 0)
				{
					return false;
				}
				this.input.cav(8);
				this.readAdler = (this.readAdler << 8 | value);
				this.neededBits -= 8;
			}
			// A mismatch throws. A match moves to the finished state, and the false return tells
			// the caller nothing more will be produced.
			if ((int)this.adler.cab() != this.readAdler)
			{
				throw new Exception(string.Format(BlobTextReader.ReadText216(), this.adler.cab(), this.readAdler));
			}
			this.mode = StateFinished;
			return false;
		}

		private bool Decode()
		{
			switch (this.mode)
			{
			case StateHeader:
				return this.ReadHeader();
			case StateDictionary:
				return this.ReadDictionary();
			case StateChecksum:
				return this.ReadChecksum();
			case StateBlocks:
				// After the final block a raw stream finishes at once, while a zlib stream calls
				// input.cay() and then reads the 32-bit checksum.
				if (this.isLastBlock)
				{
					if (this.noHeader)
					{
						this.mode = StateFinished;
						return false;
					}
					this.input.cay();
					this.neededBits = 32;
					this.mode = StateChecksum;
					return true;
				}
				// The block header is 3 bits. Bit 0 marks the final block, and bits 1–2 give the
				// type: 0 stored, 1 fixed Huffman codes, 2 dynamic codes, with 3 rejected.
				int blockHeader = this.input.cau(3);
				if (blockHeader < 0)
				{
					return false;
				}
				this.input.cav(3);
				if ((blockHeader & 1) != 0)
				{
					this.isLastBlock = true;
				}
				switch (blockHeader >> 1)
				{
				case 0:
					this.input.cay();
					this.mode = StateStoredLength1;
					break;
				case 1:
					this.literalTree = HuffmanTable.FixedLiteralTree;
					this.distanceTree = HuffmanTable.FixedDistanceTree;
					this.mode = StateHuffman;
					break;
				case 2:
					this.dynamicHeader = new DynamicTableReader();
					this.mode = StateDynamicHeader;
					break;
				default:
					throw new Exception();
				}
				return true;
			case StateStoredLength1:
			case StateStoredLength2:
			case StateStored:
				// A stored block starts with a 16-bit length followed by its one's complement, so
				// length 5 must be followed by 65530. Each part is read in its own step so a short
				// read can resume there.
				if (this.mode == StateStoredLength1)
				{
					if ((this.storedLength = this.input.cau(16)) < 0)
					{
						return false;
					}
					this.input.cav(16);
					this.mode = StateStoredLength2;
				}
				if (this.mode == StateStoredLength2)
				{
					int complement = this.input.cau(16);
					if (complement < 0)
					{
						return false;
					}
					this.input.cav(16);
					if (complement != (this.storedLength ^ 65535))
					{
						throw new Exception();
					}
					this.mode = StateStored;
				}
				// Copies as much of the remaining stored length as the input and window allow. The
				// block ends when storedLength reaches 0; otherwise Decode continues only while
				// input is left.
				int copied = this.outputWindow.FillFromSource(this.input, this.storedLength);
				this.storedLength -= copied;
				if (this.storedLength == 0)
				{
					this.mode = StateBlocks;
					return true;
				}
				return !this.input.caz();
			case StateDynamicHeader:
				// The dynamic header may span several calls. Once it is complete, its literal and
				// distance trees are installed and Huffman decoding starts in the same call.
				if (!this.dynamicHeader.ced(this.input))
				{
					return false;
				}
				this.literalTree = this.dynamicHeader.ced();
				this.distanceTree = this.dynamicHeader.cee();
				this.mode = StateHuffman;
				return this.InflateHuffman();
			case StateHuffman:
			case StateHuffmanLengthBits:
			case StateHuffmanDistance:
			case StateHuffmanDistanceBits:
				return this.InflateHuffman();
			case StateFinished:
				return false;
			default:
				throw new Exception();
			}
		}

		/// <summary>
		/// Only queues bytes and counts them in totalIn; no decoding happens here.
		/// </summary>
		internal void SetInput(byte[] buffer, int offset, int count)
		{
			this.input.ejn(buffer, offset, count);
			this.totalIn += count;
		}

		internal int Read(byte[] buffer, int offset, int count)
		{
			// A zero-length read still advances the decoder by one Decode step without delivering
			// output.
			if (count == 0)
			{
				if (!this.IsFinished())
				{
					this.Decode();
				}
				return 0;
			}
			int total = 0;
			// The loop keeps going while Decode reports progress, or while output waits in the
			// window outside the checksum state. It returns early once count bytes have been
			// delivered.
			do
			{
				// No output is copied out while the checksum is being read.
				if (this.mode != StateChecksum)
				{
					int copied = this.outputWindow.CopyOut(buffer, offset, count);
					if (copied > 0)
					{
						// Only bytes actually handed to the caller are added to the Adler-32 sum.
						this.adler.cad(buffer, offset, copied);
						offset += copied;
						total += copied;
						this.totalOut += (long)copied;
						count -= copied;
						if (count == 0)
						{
							return total;
						}
					}
				}
			}
			while (this.Decode() || (this.outputWindow.GetAvailableBytes() > 0 && this.mode != StateChecksum));
			return total;
		}
	}
}
