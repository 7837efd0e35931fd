/*
 * Decodes a zlib stream, or a raw deflate stream when noHeader is set, as a resumable state
 * machine. SetInput feeds bytes to a bit reader, and Inflate alternates between copying decoded
 * bytes out of the output window and running Decode, which performs one step for the current mode.
 * Each step returns false when it lacks input bits, leaving mode and partial values untouched so
 * the next call resumes at the same point. Bytes handed to the caller update an Adler-32 sum,
 * which is compared with the stored trailer at the end; a mismatch only sets a flag.
 */
using System;

using vg = ICSharpCode.SharpZipLib.Checksum.Adler32;
using vh = ICSharpCode.SharpZipLib.Zip.Compression.Streams.OutputWindow;
using vi = ICSharpCode.SharpZipLib.Zip.Compression.Streams.StreamManipulator;
using vs = ColorConversion.InflaterDynamicHeader;
using vt = ICSharpCode.SharpZipLib.Zip.Compression.InflaterHuffmanTree;

namespace ColorConversion
{
    /// <summary>
    /// Decodes data in the zlib format.
    /// </summary>
    internal class ZlibDeflater
    {

        #region Constants

        private const int DecodeHeaderState = 0;

        private const int DecodeDictionaryState = 1;

        private const int DecodeBlocksState = 2;

        private const int DecodeStoredLength1State = 3;

        private const int DecodeStoredLength2State = 4;

        private const int DecodeStoredState = 5;

        private const int DecodeDynamicHeaderState = 6;

        private const int DecodeHuffmanState = 7;

        private const int DecodeHuffmanLengthBitsState = 8;

        private const int DecodeHuffmanDistanceState = 9;

        private const int DecodeHuffmanDistanceBitsState = 10;

        private const int DecodeChecksumState = 11;

        private const int FinishedState = 12;

        internal const int DeflateMethod = 8;

        /// <summary>
        /// Base lengths for length symbols 257..285, indexed by symbol minus 257; for example
        /// symbol 265 gives index 8, base 11 with 1 extra bit, so lengths 11 or 12.
        /// </summary>
        private static readonly int[] CopyLengths = new int[] { 3, 4, 5, 6, 7, 8, 9, 10, 11, 13, 15, 17, 19, 23, 27, 31, 35, 43, 51, 59, 67, 83, 99, 115, 131, 163, 195, 227, 258 };

        private static readonly int[] CopyLengthExtraBits = new int[] { 0, 0, 0, 0, 0, 0, 0, 0, 1, 1, 1, 1, 2, 2, 2, 2, 3, 3, 3, 3, 4, 4, 4, 4, 5, 5, 5, 5, 0 };

        /// <summary>
        /// Base distances for distance codes 0..29; for example code 4 gives base 5 with 1 extra
        /// bit, so distances 5 or 6.
        /// </summary>
        private static readonly int[] CopyDistances = new int[] { 1, 2, 3, 4, 5, 7, 9, 13, 17, 25, 33, 49, 65, 97, 129, 193, 257, 385, 513, 769, 1025, 1537, 2049, 3073, 4097, 6145, 8193, 12289, 16385, 24577 };

        private static readonly int[] CopyDistanceExtraBits = new int[] { 0, 0, 0, 0, 1, 1, 2, 2, 3, 3, 4, 4, 5, 5, 6, 6, 7, 7, 8, 8, 9, 9, 10, 10, 11, 11, 12, 12, 13, 13 };

        #endregion



        #region Fields

        private int mode;

        /// <summary>
        /// Built big-endian one byte at a time; it holds the dictionary id or the trailing
        /// checksum.
        /// </summary>
        private int readChecksum;

        /// <summary>
        /// Bits still to read in the current state: 32 for the dictionary id or checksum (consumed
        /// 8 at a time), otherwise the extra bits of a length or distance.
        /// </summary>
        private int neededBits;

        /// <summary>
        /// Kept in fields so that a match whose extra bits are not yet available can be completed
        /// on a later call.
        /// </summary>
        private int repeatLength;

        private int repeatDistance;

        /// <summary>
        /// Bytes of the current stored block still to copy; it shrinks across calls.
        /// </summary>
        private int storedLength;

        /// <summary>
        /// Set from the final-block bit; once set, the next blocks-state step ends the data.
        /// </summary>
        private bool isLastBlock;

        private long totalOut;

        private long totalIn;

        private bool noHeader;

        private vi input;

        private vh outputWindow;

        private vs dynamicHeader;

        private vt literalLengthTree;

        private vt distanceTree;

        private vg checksum;

        private bool checksumError;

        #endregion



        #region Constructors

        internal ZlibDeflater()
            : this(false)
        {
        }

        internal ZlibDeflater(bool noHeader)
        {
            this.noHeader = noHeader;
            checksum = new vg();
            input = new vi();
            outputWindow = new vh();
            // A raw stream has no zlib header, so decoding starts at the first block.
            mode = noHeader ? DecodeBlocksState : DecodeHeaderState;
        }

        #endregion



        #region Properties

        internal bool NeedsInput
        {
            get
            {
                return input.IsNeedingInput;
            }
        }

        internal bool NeedsDictionary
        {
            get
            {
                // True only after all four dictionary id bytes have been read.
                return mode == DecodeDictionaryState && neededBits == 0;
            }
        }

        internal bool IsFinished
        {
            get
            {
                // The window must also be drained, so the caller has received every byte.
                return mode == FinishedState && outputWindow.GetAvailable() == 0;
            }
        }

        internal bool HasChecksumError
        {
            get
            {
                return checksumError;
            }
        }

        #endregion



        #region Methods

        internal void SetInput(byte[] buffer, int offset, int count)
        {
            input.SetInput(buffer, offset, count);
            totalIn += count;
        }

        internal int Inflate(byte[] buffer, int offset, int count)
        {
            // With a zero count only one decode step runs and nothing is copied.
            if (count == 0)
            {
                if (!IsFinished)
                    Decode();
                return 0;
            }
            int bytesCopied = 0;
            do
            {
                if (mode != DecodeChecksumState)
                {
                    int more = outputWindow.CopyOutput(buffer, offset, count);
                    if (more > 0)
                    {
                        // The checksum covers only bytes actually delivered to the caller.
                        checksum.Update(new ArraySegment<byte>(buffer, offset, more));
                        offset += more;
                        bytesCopied += more;
                        totalOut += more;
                        count -= more;
                        if (count == 0)
                            return bytesCopied;
                    }
                }
            } while (Decode() || (outputWindow.GetAvailable() > 0 && mode != DecodeChecksumState));
            return bytesCopied;
        }

        private bool DecodeHeader()
        {
            // PeekBits returns a negative value when fewer than 16 bits are buffered; nothing is
            // consumed, so the header is retried after more input.
            int header = input.PeekBits(16);
            if (header < 0)
                return false;
            input.DropBits(16);
            // The reader yields the first byte in the low 8 bits, so swapping gives CMF*256+FLG.
            // For bytes 0x78 0x9C the peek returns 0x9C78, swapped to 0x789C = 30876 = 31*996,
            // which passes the check, and 0x789C & 0x0f00 = 0x0800 matches method 8.
            header = (header << 8 | header >> 8) & 0xffff;
            if (header % 31 != 0)
                throw new ApplicationException(StringTable.lur());
            if ((header & 0x0f00) != (DeflateMethod << 8))
                throw new ApplicationException(StringTable.lus());
            // Bit 0x20 in FLG signals that a four-byte dictionary id follows.
            if ((header & 0x20) == 0)
            {
                mode = DecodeBlocksState;
            }
            else
            {
                mode = DecodeDictionaryState;
                neededBits = 32;
            }
            return true;
        }

        private bool DecodeDictionary()
        {
            while (neededBits > 0)
            {
                int value = input.PeekBits(8);
                if (value < 0)
                    return false;
                input.DropBits(8);
                readChecksum = readChecksum << 8 | value;
                neededBits -= 8;
            }
            // Always returns false, so decoding stops in this state; Inflate returns without
            // decoding further and NeedsDictionary becomes true once the id is read.
            return false;
        }

        private bool DecodeHuffman()
        {
            int free = outputWindow.GetFreeSpace();
            // 258 is the longest possible match, so one full literal or match always fits in the
            // window.
            while (free >= 258)
            {
                if (mode < DecodeHuffmanState || mode > DecodeHuffmanDistanceBitsState)
                    throw new ApplicationException();

                if (mode == DecodeHuffmanState)
                {
                    int symbol;
                    // Symbols 0..255 have no bits above 0xff and are literals; the loop ends on
                    // 256 or above, or on a negative value meaning too few bits.
                    while (((symbol = literalLengthTree.GetSymbol(input)) & ~0xff) == 0)
                    {
                        outputWindow.Write(symbol);
                        if (--free < 258)
                            return true;
                    }
                    // Here the symbol is either 256 (end of block) or negative (input needed); end
                    // of block drops the trees and returns to the block-header state.
                    if (symbol < 257)
                    {
                        if (symbol < 0)
                            return false;
                        distanceTree = null;
                        literalLengthTree = null;
                        mode = DecodeBlocksState;
                        return true;
                    }
                    repeatLength = CopyLengths[symbol - 257];
                    neededBits = CopyLengthExtraBits[symbol - 257];
                    mode = DecodeHuffmanLengthBitsState;
                }

                if (mode == DecodeHuffmanLengthBitsState)
                {
                    if (neededBits > 0)
                    {
                        // If the extra bits are not buffered yet, mode stays at the length-bits
                        // state and the base length stays in repeatLength.
                        int extra = input.PeekBits(neededBits);
                        if (extra < 0)
                            return false;
                        input.DropBits(neededBits);
                        repeatLength += extra;
                    }
                    mode = DecodeHuffmanDistanceState;
                }

                if (mode == DecodeHuffmanDistanceState)
                {
                    int symbol = distanceTree.GetSymbol(input);
                    if (symbol < 0)
                        return false;
                    repeatDistance = CopyDistances[symbol];
                    neededBits = CopyDistanceExtraBits[symbol];
                    mode = DecodeHuffmanDistanceBitsState;
                }

                // Reached in the distance-bits state; neededBits now holds the distance code's
                // extra bits.
                if (neededBits > 0)
                {
                    int extra = input.PeekBits(neededBits);
                    if (extra < 0)
                        return false;
                    input.DropBits(neededBits);
                    repeatDistance += extra;
                }
                // Copies repeatLength bytes from repeatDistance back in the window, then mode
                // returns to reading symbols.
                outputWindow.Repeat(repeatLength, repeatDistance);
                free -= repeatLength;
                mode = DecodeHuffmanState;
            }
            // Returning true when free space drops below 258 makes Inflate copy output out before
            // decoding more.
            return true;
        }

        private bool DecodeChecksum()
        {
            while (neededBits > 0)
            {
                int value = input.PeekBits(8);
                if (value < 0)
                    return false;
                input.DropBits(8);
                readChecksum = readChecksum << 8 | value;
                neededBits -= 8;
            }
            // The cast keeps the low 32 bits of the running sum so it compares with the signed
            // value assembled from the trailer bytes.
            if ((int)checksum.Value != readChecksum)
                checksumError = true;
            mode = FinishedState;
            // Returning false ends the decode loop; the mode is now FinishedState.
            return false;
        }

        private bool Decode()
        {
            switch (mode)
            {
                case DecodeHeaderState:
                    return DecodeHeader();

                case DecodeDictionaryState:
                    return DecodeDictionary();

                case DecodeChecksumState:
                    return DecodeChecksum();

                case DecodeBlocksState:
                    {
                        if (isLastBlock)
                        {
                            // A raw stream has no trailer, so it finishes right after the last
                            // block.
                            if (noHeader)
                            {
                                mode = FinishedState;
                                return false;
                            }
                            // The Adler-32 trailer starts on a byte boundary and is four bytes
                            // long.
                            input.SkipToByteBoundary();
                            neededBits = 32;
                            mode = DecodeChecksumState;
                            return true;
                        }
                        // Bits are read least significant first: bit 0 is the final flag and bits
                        // 1-2 the block type; for example 5 (binary 101) is a final block of type
                        // 2, dynamic Huffman.
                        int blockType = input.PeekBits(3);
                        if (blockType < 0)
                            return false;
                        input.DropBits(3);
                        if ((blockType & 1) != 0)
                            isLastBlock = true;
                        switch (blockType >> 1)
                        {
                            case 0:
                                // A stored block's LEN and NLEN start on a byte boundary.
                                input.SkipToByteBoundary();
                                mode = DecodeStoredLength1State;
                                break;
                            case 1:
                                literalLengthTree = vt.defLitLenTree;
                                distanceTree = vt.defDistTree;
                                mode = DecodeHuffmanState;
                                break;
                            case 2:
                                dynamicHeader = new vs();
                                mode = DecodeDynamicHeaderState;
                                break;
                            default:
                                throw new ApplicationException();
                        }
                        return true;
                    }

                case DecodeStoredLength1State:
                case DecodeStoredLength2State:
                case DecodeStoredState:
                    {
                        if (mode == DecodeStoredLength1State)
                        {
                            if ((storedLength = input.PeekBits(16)) < 0)
                                return false;
                            input.DropBits(16);
                            mode = DecodeStoredLength2State;
                        }
                        if (mode == DecodeStoredLength2State)
                        {
                            int complement = input.PeekBits(16);
                            if (complement < 0)
                                return false;
                            input.DropBits(16);
                            // NLEN must be the ones' complement of LEN; for LEN 0x0005 the
                            // complement is 0xFFFA.
                            if (complement != (storedLength ^ 0xffff))
                                throw new ApplicationException();
                            mode = DecodeStoredState;
                        }
                        // CopyStored may copy fewer bytes than requested, limited by available
                        // input or window space, so the remainder is kept for later calls.
                        int copied = outputWindow.CopyStored(input, storedLength);
                        storedLength -= copied;
                        if (storedLength == 0)
                        {
                            mode = DecodeBlocksState;
                            return true;
                        }
                        // If input remains, the window was full, so returning true lets Inflate
                        // drain it and continue; otherwise decoding waits for input.
                        return !input.IsNeedingInput;
                    }

                case DecodeDynamicHeaderState:
                case DecodeHuffmanState:
                case DecodeHuffmanLengthBitsState:
                case DecodeHuffmanDistanceState:
                case DecodeHuffmanDistanceBitsState:
                    if (mode == DecodeDynamicHeaderState)
                    {
                        // AttemptRead returns false when it needs more input; the same header
                        // object is kept so reading resumes on the next call.
                        if (!dynamicHeader.AttemptRead(input))
                            return false;
                        literalLengthTree = dynamicHeader.LiteralLengthTree();
                        distanceTree = dynamicHeader.DistanceTree();
                        mode = DecodeHuffmanState;
                    }
                    return DecodeHuffman();

                case FinishedState:
                    return false;

                default:
                    throw new ApplicationException();
            }
        }

        #endregion

    }
}
