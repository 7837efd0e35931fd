/*
 * Builds the two fixed deflate Huffman tables once, in the static constructor, from fixed
 * code-length arrays. Every table, fixed or dynamic, is built by passing per-symbol code lengths
 * to cel.
 */
namespace App.Strings
{
	internal partial class HuffmanTable
	{
		private const int MaxBitLength = 15;

		private static readonly byte[] BitReverse4 = new byte[]
		{
			0,
			8,
			4,
			12,
			2,
			10,
			6,
			14,
			1,
			9,
			5,
			13,
			3,
			11,
			7,
			15
		};

		internal static HuffmanTable FixedLiteralTree;

		internal static HuffmanTable FixedDistanceTree;

		private short[] tree;

		static HuffmanTable()
		{
			// Fixed literal/length code lengths: symbols 0–143 get 8 bits, 144–255 get 9, 256–279
			// get 7 and 280–287 get 8. All 32 distance symbols get 5 bits.
			byte[] codeLengths = new byte[288];
			int i = 0;
			while (i < 144)
			{
				codeLengths[i++] = 8;
			}
			while (i < 256)
			{
				codeLengths[i++] = 9;
			}
			while (i < 280)
			{
				codeLengths[i++] = 7;
			}
			while (i < 288)
			{
				codeLengths[i++] = 8;
			}
			HuffmanTable.FixedLiteralTree = new HuffmanTable(codeLengths);
			codeLengths = new byte[32];
			i = 0;
			while (i < 32)
			{
				codeLengths[i++] = 5;
			}
			HuffmanTable.FixedDistanceTree = new HuffmanTable(codeLengths);
		}

		internal HuffmanTable(byte[] codeLengths)
		{
			this.cel(codeLengths);
		}
	}
}
