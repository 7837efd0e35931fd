/*
 * Holds the state for reading a dynamic Huffman block header in the inflate decoder. The State
 * constants name its steps, and the static tables describe the deflate code-length repeat codes
 * and the order in which code-length code lengths arrive.
 */
namespace App.Strings
{
	internal class DynamicTableReader
	{
		private const int StateLiteralCount = 0;

		private const int StateDistanceCount = 1;

		private const int StateBitLengthCount = 2;

		private const int StateBitLengths = 3;

		private const int StateLengths = 4;

		private const int StateRepeat = 5;

		private byte[] bitLengths;

		private byte[] lengths;

		private HuffmanTable bitLengthTree;

		private int mode;

		private int literalCount;

		private int distanceCount;

		private int bitLengthCount;

		private int count;

		private int repeatSymbol;

		private byte lastLength;

		private int pointer;

		/// <summary>
		/// Indexed by repeat symbol minus 16, with RepeatBits giving the extra bits added to the
		/// minimum; symbol 18 thus covers 11 to 138 repeats.
		/// </summary>
		private static readonly int[] RepeatMinimum = new int[]
		{
			3,
			3,
			11
		};

		private static readonly int[] RepeatBits = new int[]
		{
			2,
			3,
			7
		};

		internal static int[] CodeLengthOrder = new int[]
		{
			16,
			17,
			18,
			0,
			8,
			7,
			9,
			6,
			10,
			5,
			11,
			4,
			12,
			3,
			13,
			2,
			14,
			1,
			15
		};

		internal DynamicTableReader()
		{
		}
	}
}
