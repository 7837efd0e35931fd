using System.Collections.Generic;

namespace App.Resources
{
    /// <summary>
    /// Finds the symbols of a page: the connected groups of black pixels (8-connected) whose
    /// width and height lie between the minimum and the maximum symbol size. The other pixels
    /// stay in the residual bitmap.
    /// </summary>
    internal sealed class TextRegionScanner
    {
        #region Fields

        private readonly BinaryBitmap remaining;
        private readonly BinaryBitmap residual;
        private readonly int minSymbolSize;
        private readonly int maxSymbolSize;
        private int symbolX;
        private int symbolY;

        #endregion



        #region Constructors

        internal TextRegionScanner(BinaryBitmap page, int minSymbolSize, int maxSymbolSize)
        {
            remaining = page.GetRegion(0, 0, page.GetWidth(), page.GetHeight());
            residual = page.GetRegion(0, 0, page.GetWidth(), page.GetHeight());
            this.minSymbolSize = minSymbolSize;
            this.maxSymbolSize = maxSymbolSize;
        }

        #endregion



        #region Methods

        internal int GetSymbolX()
        {
            return symbolX;
        }

        internal int GetSymbolY()
        {
            return symbolY;
        }

        internal BinaryBitmap GetResidualBitmap()
        {
            return residual;
        }

        /// <summary>
        /// Looks for the next symbol from (x, y) on, in row order; moves (x, y) past the pixel it
        /// started from, and to the end of the page when no black pixel is left.
        /// </summary>
        internal bool FindNextSymbol(ref int x, ref int y, out BinaryBitmap symbol)
        {
            symbol = null;
            int width = remaining.GetWidth();
            int height = remaining.GetHeight();
            for (; y < height; y++, x = 0)
            {
                for (; x < width; x++)
                {
                    if (remaining.GetPixel(x, y) == 0)
                        continue;
                    List<int> pixels = TakeComponent(x, y);
                    x++;
                    int left = int.MaxValue, top = int.MaxValue, right = -1, bottom = -1;
                    foreach (int pixel in pixels)
                    {
                        int px = pixel % width, py = pixel / width;
                        left = System.Math.Min(left, px);
                        right = System.Math.Max(right, px);
                        top = System.Math.Min(top, py);
                        bottom = System.Math.Max(bottom, py);
                    }
                    int symbolWidth = right - left + 1;
                    int symbolHeight = bottom - top + 1;
                    if (System.Math.Max(symbolWidth, symbolHeight) < minSymbolSize || symbolWidth > maxSymbolSize || symbolHeight > maxSymbolSize)
                        return false;
                    symbol = new BinaryBitmap(symbolWidth, symbolHeight);
                    foreach (int pixel in pixels)
                    {
                        int px = pixel % width, py = pixel / width;
                        symbol.SetPixel(px - left, (py - top) * symbol.GetStride(), 1);
                        residual.SetPixel(px, py * residual.GetStride(), 0);
                    }
                    symbolX = left;
                    symbolY = top;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Removes the 8-connected group of black pixels at (x, y) from the remaining pixels and returns it.
        /// </summary>
        private List<int> TakeComponent(int x, int y)
        {
            int width = remaining.GetWidth();
            int stride = remaining.GetStride();
            List<int> pixels = new List<int>();
            Stack<int> stack = new Stack<int>();
            remaining.SetPixel(x, y * stride, 0);
            stack.Push(y * width + x);
            while (stack.Count > 0)
            {
                int pixel = stack.Pop();
                pixels.Add(pixel);
                int px = pixel % width, py = pixel / width;
                for (int dy = -1; dy <= 1; dy++)
                {
                    for (int dx = -1; dx <= 1; dx++)
                    {
                        if (remaining.GetPixel(px + dx, py + dy) == 0)
                            continue;
                        remaining.SetPixel(px + dx, (py + dy) * stride, 0);
                        stack.Push((py + dy) * width + px + dx);
                    }
                }
            }
            return pixels;
        }

        #endregion
    }
}
