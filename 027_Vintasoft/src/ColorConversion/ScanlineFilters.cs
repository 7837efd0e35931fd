/*
 * Implements the Paeth scanline filter in both directions on byte buffers that hold rows back to
 * back. Each byte is predicted from its left, upper and upper-left neighbors, choosing whichever
 * is nearest to left plus above minus upper-left. Ties favor left, then above.
 */
using System;

namespace ColorConversion
{
	internal partial class ScanlineFilters
	{
		private static void UndoPaethFilter(byte[] data, int start, int end, int stride, int bytesPerPixel)
		{
			// Callers pass the row length without the filter byte, so it is added here; start must
			// be at least stride plus bytesPerPixel so every lookback stays in the array.
			stride++;
			// Works in place and forward, so the left and upper neighbors are already restored
			// when read; additions wrap modulo 256.
			for (int i = start; i < end; i++)
			{
				byte left = data[i - bytesPerPixel];
				byte above = data[i - stride];
				byte upperLeft = data[i - stride - bytesPerPixel];
				// leftDistance is the estimate's distance to left, written as the distance from
				// above to upperLeft; aboveDistance likewise; cornerDistance's sign is handled
				// below.
				int leftDistance = (above > upperLeft) ? (above - upperLeft) : (upperLeft - above);
				int aboveDistance = (left > upperLeft) ? (left - upperLeft) : (upperLeft - left);
				int cornerDistance = left + above - 2 * upperLeft;
				if (cornerDistance < 0)
				{
					if (leftDistance <= aboveDistance && leftDistance <= -cornerDistance)
					{
						data[i] += left;
					}
					else if (aboveDistance <= -cornerDistance)
					{
						data[i] += above;
					}
					else
					{
						data[i] += upperLeft;
					}
				}
				else if (leftDistance <= aboveDistance && leftDistance <= cornerDistance)
				{
					data[i] += left;
				}
				else if (aboveDistance <= cornerDistance)
				{
					data[i] += above;
				}
				else
				{
					data[i] += upperLeft;
				}
			}
		}

		/// <summary>
		/// Here stride already counts the filter byte; source and destination must be separate
		/// arrays so predictions use unfiltered neighbors.
		/// </summary>
		private static void ApplyPaethFilter(byte[] source, byte[] destination, int start, int end, int stride, int bytesPerPixel)
		{
			for (int i = start; i < end; i++)
			{
				byte left = source[i - bytesPerPixel];
				byte above = source[i - stride];
				byte upperLeft = source[i - stride - bytesPerPixel];
				int leftDistance = (above > upperLeft) ? (above - upperLeft) : (upperLeft - above);
				int aboveDistance = (left > upperLeft) ? (left - upperLeft) : (upperLeft - left);
				int cornerDistance = left + above - 2 * upperLeft;
				if (cornerDistance < 0)
				{
					if (leftDistance <= aboveDistance && leftDistance <= -cornerDistance)
					{
						destination[i] = (byte)(source[i] - left);
					}
					else if (aboveDistance <= -cornerDistance)
					{
						destination[i] = (byte)(source[i] - above);
					}
					else
					{
						destination[i] = (byte)(source[i] - upperLeft);
					}
				}
				else if (leftDistance <= aboveDistance && leftDistance <= cornerDistance)
				{
					destination[i] = (byte)(source[i] - left);
				}
				else if (aboveDistance <= cornerDistance)
				{
					destination[i] = (byte)(source[i] - above);
				}
				else
				{
					destination[i] = (byte)(source[i] - upperLeft);
				}
			}
		}

		private static byte PaethPredictor(byte left, byte above, byte upperLeft)
		{
			// E.g. left 10, above 20 and upper-left 15 give estimate 15 and distances 5, 5, 0, so
			// 15 is returned.
			int estimate = left + above - upperLeft;
			int leftDistance = Math.Abs(estimate - left);
			int aboveDistance = Math.Abs(estimate - above);
			int upperLeftDistance = Math.Abs(estimate - upperLeft);
			if (leftDistance <= aboveDistance && leftDistance <= upperLeftDistance)
			{
				return left;
			}
			if (aboveDistance <= upperLeftDistance)
			{
				return above;
			}
			return upperLeft;
		}
	}
}
