/*
 * Doubles the width of an 8x8 block of samples into an 8x16 block. Each source sample yields two
 * outputs, each weighted three to one toward that sample: one is blended with its left neighbour
 * and one with its right. The first and last output of each row copy the edge samples unchanged.
 */
using Vintasoft.Imaging;

namespace ColorConversion
{
	internal static class ChromaUpsampler
	{
		internal static void UpsampleRow(int[] source, int[] destination)
		{
			for (int row = 0; row < 8; row++)
			{
				int current = source[row * 8];
				destination[row * 16] = current;
				int neighbor = source[row * 8 + 1];
				// Rounded quarter-weight blend: samples 100 and 60 give (300 + 60 + 1) / 4 = 90.
				int value = (3 * current + neighbor + 1) / 4;
				destination[row * 16 + 1] = value;
				for (int column = 1; column < 7; column++)
				{
					current = source[row * 8 + column];
					neighbor = source[row * 8 + (column - 1)];
					value = (3 * current + neighbor + 1) / 4;
					destination[row * 16 + 2 * column] = value;
					neighbor = source[row * 8 + (column + 1)];
					value = (3 * current + neighbor + 1) / 4;
					destination[row * 16 + (2 * column + 1)] = value;
				}
				current = source[row * 8 + 7];
				neighbor = source[row * 8 + 6];
				value = (3 * current + neighbor + 1) / 4;
				destination[row * 16 + 14] = value;
				destination[row * 16 + 15] = current;
			}
		}
	}
}
