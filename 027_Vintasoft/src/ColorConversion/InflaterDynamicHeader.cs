using System;

using ICSharpCode.SharpZipLib.Zip.Compression;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;

namespace ColorConversion
{
    /// <summary>
    /// Reads the header of a deflate block with dynamic Huffman codes (RFC 1951, 3.2.7) and
    /// builds the literal/length and distance trees of the block. Reading can stop where the
    /// input ends and go on when more input is set.
    /// </summary>
    internal class InflaterDynamicHeader
    {
        /// <summary>
        /// The order in which the code lengths of the code length alphabet are stored.
        /// </summary>
        static readonly int[] CodeLengthOrder = { 16, 17, 18, 0, 8, 7, 9, 6, 10, 5, 11, 4, 12, 3, 13, 2, 14, 1, 15 };

        int _literalCount;
        int _distanceCount;
        /// <summary>
        /// -1 means the 14 count bits are not read yet. Every field keeps its progress, so a call
        /// that returns false resumes at the same point.
        /// </summary>
        int _codeLengthCodeCount = -1;
        int _codeLengthIndex;
        /// <summary>
        /// 19 slots. Lengths not sent in the header stay zero.
        /// </summary>
        byte[] _codeLengthCodeLengths = new byte[19];
        InflaterHuffmanTree _codeLengthTree;
        byte[] _lengths;
        int _index;
        int _pendingSymbol = -1;
        InflaterHuffmanTree _literalLengthTree;
        InflaterHuffmanTree _distanceTree;

        /// <summary>
        /// Reads the header; returns <b>false</b> if more input is needed.
        /// </summary>
        internal bool AttemptRead(StreamManipulator input)
        {
            if (_codeLengthCodeCount < 0)
            {
                // HLIT (5 bits) + 257 gives 257..288, HDIST (5 bits) + 1 gives 1..32, and HCLEN (4
                // bits) + 4 gives 4..19.
                int counts = input.PeekBits(14);
                // A negative peek means the input ran short. Nothing is dropped, so the next call
                // peeks again.
                if (counts < 0)
                    return false;
                input.DropBits(14);
                _literalCount = (counts & 0x1F) + 257;
                _distanceCount = ((counts >> 5) & 0x1F) + 1;
                _codeLengthCodeCount = ((counts >> 10) & 0xF) + 4;
                _lengths = new byte[_literalCount + _distanceCount];
            }
            while (_codeLengthIndex < _codeLengthCodeCount)
            {
                int length = input.PeekBits(3);
                if (length < 0)
                    return false;
                input.DropBits(3);
                _codeLengthCodeLengths[CodeLengthOrder[_codeLengthIndex++]] = (byte)length;
            }
            if (_codeLengthTree == null)
                _codeLengthTree = new InflaterHuffmanTree(_codeLengthCodeLengths);
            // Literal and distance lengths are decoded as one sequence, so a repeat may cross from
            // one into the other.
            while (_index < _lengths.Length)
            {
                int symbol = _pendingSymbol;
                if (symbol < 0)
                {
                    symbol = _codeLengthTree.GetSymbol(input);
                    if (symbol < 0)
                        return false;
                }
                if (symbol < 16)
                {
                    _lengths[_index++] = (byte)symbol;
                    continue;
                }
                // 16: repeat the previous length 3..6 times; 17: 3..10 zeros; 18: 11..138 zeros
                int extraBits = symbol == 16 ? 2 : (symbol == 17 ? 3 : 7);
                int extra = input.PeekBits(extraBits);
                if (extra < 0)
                {
                    // The decoded symbol is kept so it is not decoded again when its extra bits
                    // arrive.
                    _pendingSymbol = symbol;
                    return false;
                }
                input.DropBits(extraBits);
                _pendingSymbol = -1;
                byte value = 0;
                int count;
                if (symbol == 16)
                {
                    // Code 16 with no previous length is invalid.
                    if (_index == 0)
                        throw new ApplicationException();
                    value = _lengths[_index - 1];
                    count = 3 + extra;
                }
                else if (symbol == 17)
                    count = 3 + extra;
                else
                    count = 11 + extra;
                // A repeat that runs past HLIT+HDIST lengths is rejected.
                if (_index + count > _lengths.Length)
                    throw new ApplicationException();
                while (count-- > 0)
                    _lengths[_index++] = value;
            }
            if (_literalLengthTree == null)
            {
                // The two trees split the shared lengths at _literalCount.
                _literalLengthTree = new InflaterHuffmanTree(new ArraySegment<byte>(_lengths, 0, _literalCount));
                _distanceTree = new InflaterHuffmanTree(new ArraySegment<byte>(_lengths, _literalCount, _distanceCount));
            }
            return true;
        }

        internal InflaterHuffmanTree LiteralLengthTree()
        {
            return _literalLengthTree;
        }

        internal InflaterHuffmanTree DistanceTree()
        {
            return _distanceTree;
        }
    }
}
