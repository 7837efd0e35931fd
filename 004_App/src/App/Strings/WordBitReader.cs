/*
 * BitReader that keeps the next 32 input bits, starting at startOffset, most significant first in
 * _frame. _bytePos is the next byte to load and _bitRest how many of its bits are not yet in the
 * frame. ConsumeBits shifts the frame left and ORs in just enough of the following bytes to refill
 * it. ConsumeBitsSafe does the same but stops loading at the end of input, so the freed low bits
 * stay zero.
 */
using System;

namespace App.Strings
{
	internal sealed class WordBitReader : BitReader
	{
		private int startOffset;

		internal WordBitReader(byte[] input, int offset) : base(input, input.Length)
		{
			startOffset = offset;
			this.Reset();
		}

		internal override void Reset()
		{
			_bytePos = startOffset + 4;
			_bitRest = 8;
			// Input under 4 bytes leaves the low bytes zero and an empty array throws; the checks
			// use the whole array length, not the length after startOffset.
			if (_inputLen > 3)
			{
				_frame = ((uint)_input[startOffset] << 24 | (uint)_input[startOffset + 1] << 16 | (uint)_input[startOffset + 2] << 8 | _input[startOffset + 3]);
			}
			else if (_inputLen == 3)
			{
				_frame = ((uint)_input[startOffset] << 24 | (uint)_input[startOffset + 1] << 16 | (uint)_input[startOffset + 2] << 8);
			}
			else if (_inputLen == 2)
			{
				_frame = ((uint)_input[startOffset] << 24 | (uint)_input[startOffset + 1] << 16);
			}
			else if (_inputLen == 1)
			{
				_frame = (uint)_input[startOffset] << 24;
			}
			else
			{
				throw new ApplicationException();
			}
		}

		internal override void ConsumeBits(int count)
		{
			// count must stay below 32, since C# takes a uint shift count modulo 32.
			_frame <<= count;
			if (count > _bitRest)
			{
				_bitRest -= count;
				do
				{
					_frame |= (uint)_input[_bytePos] << -_bitRest;
					_bytePos++;
					_bitRest += 8;
				}
				while (_bitRest < 0);
				if (_bitRest == 0)
				{
					_frame |= _input[_bytePos];
					_bytePos++;
					_bitRest = 8;
				}
				else
				{
					_frame |= (uint)(_input[_bytePos] >> _bitRest);
				}
			}
			else if (count < _bitRest)
			{
				// Within one byte, _bitRest 8 and count 3 leave 5, and byte >> 5 adds its top 3
				// bits; bits already loaded from that byte land on themselves.
				_bitRest -= count;
				_frame |= (uint)(_input[_bytePos] >> _bitRest);
			}
			else
			{
				_frame |= _input[_bytePos];
				_bitRest = 8;
				_bytePos++;
			}
		}

		internal override void ConsumeBitsSafe(int count)
		{
			_frame <<= count;
			if (_bytePos >= _inputLen)
			{
				return;
			}
			if (count > _bitRest)
			{
				_bitRest -= count;
				do
				{
					_frame |= (uint)_input[_bytePos] << -_bitRest;
					_bytePos++;
					if (_bytePos >= _inputLen)
					{
						return;
					}
					_bitRest += 8;
				}
				while (_bitRest < 0);
				if (_bitRest == 0)
				{
					_frame |= _input[_bytePos];
					_bytePos++;
					_bitRest = 8;
				}
				else
				{
					_frame |= (uint)(_input[_bytePos] >> _bitRest);
				}
			}
			else if (count < _bitRest)
			{
				_bitRest -= count;
				_frame |= (uint)(_input[_bytePos] >> _bitRest);
			}
			else
			{
				_frame |= _input[_bytePos];
				_bitRest = 8;
				_bytePos++;
			}
		}
	}
}
