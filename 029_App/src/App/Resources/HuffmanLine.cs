namespace App.Resources 
{
	/// <summary>
	/// Line of a Huffman table.
	/// </summary>
	internal class HuffmanLine
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="HuffmanLine"/> class.
		/// </summary>
		internal HuffmanLine()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="HuffmanLine"/> class.
		/// </summary>
		internal HuffmanLine(int index, byte codelen, byte range, uint code)
		{
			// The code is stored as given here, rather than assigned by AssignPrefixCodes.
			this.index = index;
			this.codeLength = codelen;
			this.rangeLength = range;
			this.code = code;
		}

		/// <summary>
		/// First value covered by this line's range.
		/// </summary>
		int index;
		
		/// <summary>
		/// Gets the index.
		/// </summary>
		internal int GetIndex()
		{ 
			return this.index; 
		}

		/// <summary>
		/// Sets the index.
		/// </summary>
		internal void SetIndex(int index)
		{ 
			this.index = index;
		}

		/// <summary>
		/// Prefix code length in bits. A value of 0 means the line never receives a code.
		/// </summary>
		byte codeLength;

		/// <summary>
		/// Gets the length of the code.
		/// </summary>
		internal byte GetCodeLength()
		{ 
			return this.codeLength; 
		}

		/// <summary>
		/// Sets the length of the code.
		/// </summary>
		internal void SetCodeLength(byte codeLength)
		{ 
			this.codeLength = codeLength;
		}

		/// <summary>
		/// The line covers 2^rangeLength values. Range lines use 32.
		/// </summary>
		byte rangeLength;

		/// <summary>
		/// Gets the length of the range.
		/// </summary>
		internal byte GetRangeLength()
		{ 
			return this.rangeLength; 
		}

		/// <summary>
		/// Sets the length of the range.
		/// </summary>
		internal void SetRangeLength(byte rangeLength)
		{ 
			this.rangeLength = rangeLength;
		}

		/// <summary>
		/// Only the low codeLength bits are meaningful.
		/// </summary>
		uint code;

		/// <summary>
		/// Gets the code.
		/// </summary>
		internal uint GetCode()
		{ 
			return this.code; 
		}

		/// <summary>
		/// Sets the code.
		/// </summary>
		internal void SetCode(uint code)
		{ 
			this.code = code;
		}
	}
}
