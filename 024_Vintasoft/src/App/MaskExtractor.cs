using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using Vintasoft.Imaging;
using Vintasoft.Imaging.Utils;

namespace App
{
    /// <summary>
    /// Builds pixel masks from images and graphics paths.
    /// </summary>
    internal static class MaskExtractor
    {
        /// <summary>
        /// Marks in the mask every black pixel of a black-white image.
        /// </summary>
        internal static void FillMaskFromImage(VintasoftImage image, int width, int height, bool[] mask)
        {
            // Only one-bit images can be read with the bit unpacking below.
            if (image.PixelFormat != PixelFormat.BlackWhite)
                throw new ArgumentException();

            PixelManipulator pixelManipulator = image.OpenPixelManipulator();
            pixelManipulator.LockPixelsForSerialAccess(new Rectangle(0, 0, width, height), BitmapLockMode.Read, image.PixelFormat);
            // The same buffer receives each row as ReadRowAndMoveToNext is called, so it has to be
            // read before the next call.
            byte[] rowData = pixelManipulator.SerialBuffer;

            // Rows are packed eight pixels per byte, starting at the most significant bit. For
            // width 13 that is 1 whole byte plus 5 bits.
            int wholeByteCount = width / 8;
            int remainingBitCount = width % 8;
            // in a black-white palette the black pixel is stored as zero bit
            bool blackIsZeroBit = image.Palette.IsBlackWhite;
            // A byte in which every pixel is white has no black bit, so it is skipped whole.
            byte emptyByte = blackIsZeroBit ? (byte)255 : (byte)0;

            int maskIndex = 0;
            for (int y = 0; y < height; y++)
            {
                pixelManipulator.ReadRowAndMoveToNext();

                // maskIndex moves forward by 8 even for skipped bytes, so the mask stays row-major
                // with exactly width entries per row.
                for (int byteIndex = 0; byteIndex < wholeByteCount; byteIndex++, maskIndex += 8)
                {
                    byte value = rowData[byteIndex];
                    if (value == emptyByte)
                        continue;

                    for (int bit = 0; bit < 8; bit++)
                    {
                        // A bit is black when its zero or one state matches the palette's black
                        // encoding.
                        if (((value & (128 >> bit)) == 0) == blackIsZeroBit)
                            mask[maskIndex + bit] = true;
                    }
                }

                if (remainingBitCount > 0)
                {
                    // Any padding bits past the width are ignored, so the next row starts at the
                    // correct mask index.
                    byte value = rowData[wholeByteCount];
                    for (int bit = 0; bit < remainingBitCount; bit++)
                    {
                        if (((value & (128 >> bit)) == 0) == blackIsZeroBit)
                            mask[maskIndex + bit] = true;
                    }
                    maskIndex += remainingBitCount;
                }
            }

            pixelManipulator.UnlockPixels();
            // Passing false closes without marking the image changed, because the pixels were only
            // read.
            image.ClosePixelManipulator(false);
        }

        /// <summary>
        /// Rasterizes the graphics path and returns the mask of its filled pixels.
        /// </summary>
        internal static bool[] RasterizePathToMask(GraphicsPath path, int width, int height, out Rectangle bounds)
        {
            byte[] pixels;
            Region clipRegion = null;
            if (!GraphicsUtils.RasterizeGraphicsPath(path, clipRegion, width, height, false, PixelFormat.Bgr24, out pixels, out bounds))
                return null;

            int boundsWidth = bounds.Width;
            int boundsHeight = bounds.Height;
            // The mask covers the full width times height, but only the first bounds-width times
            // bounds-height entries are filled, packed row by row.
            bool[] mask = new bool[width * height];

            int rowLength = 3 * boundsWidth;
            // Rows of 24-bit pixels are padded to four-byte multiples. For bounds width 5, the 15
            // bytes are padded to 16.
            int stride = rowLength % 4 == 0 ? rowLength : rowLength + 4 - rowLength % 4;

            int maskIndex = 0;
            int rowOffset = 0;
            for (int y = 0; y < boundsHeight; y++)
            {
                for (int x = 0; x < rowLength; x += 3)
                {
                    // Only the first byte of each three-byte pixel is tested. Any nonzero value
                    // counts as filled.
                    if (pixels[rowOffset + x] > 0)
                        mask[maskIndex] = true;
                    maskIndex++;
                }
                rowOffset += stride;
            }
            return mask;
        }

        /// <summary>
        /// Traces the outer outline of a connected group of grid cells and returns its corners in pixels,
        /// going clockwise from the top-left corner of the topmost-leftmost cell.
        /// </summary>
        /// <param name="cells">The cells (column, row) of the group.</param>
        /// <param name="cellCountX">The number of cell columns.</param>
        /// <param name="cellCountY">The number of cell rows.</param>
        /// <param name="cellWidth">The cell width, in pixels.</param>
        /// <param name="cellHeight">The cell height, in pixels.</param>
        internal static Point[] TraceOutline(Point[] cells, int cellCountX, int cellCountY, int cellWidth, int cellHeight)
        {
            bool[] grid = new bool[cellCountX * cellCountY];
            Point start = cells[0];
            for (int i = 0; i < cells.Length; i++)
            {
                Point cell = cells[i];
                grid[cell.Y * cellCountX + cell.X] = true;
                if (cell.Y < start.Y || (cell.Y == start.Y && cell.X < start.X))
                    start = cell;
            }

            // steps of the directions Right, Up, Left, Down
            int[] stepX = { 1, 0, -1, 0 };
            int[] stepY = { 0, -1, 0, 1 };

            // the walk goes along cell edges from corner to corner and keeps the group on its right
            List<Point> outline = new List<Point>();
            outline.Add(new Point(start.X * cellWidth, start.Y * cellHeight));
            int x = start.X;
            int y = start.Y;
            int direction = (int)TraceDirection.Right;
            do
            {
                x += stepX[direction];
                y += stepY[direction];
                int left = (direction + 1) & 3;
                int right = (direction + 3) & 3;
                int newDirection;
                if (IsCellSet(grid, cellCountX, cellCountY, x, y, stepX[direction] + stepX[left], stepY[direction] + stepY[left]))
                    newDirection = left;
                else if (IsCellSet(grid, cellCountX, cellCountY, x, y, stepX[direction] + stepX[right], stepY[direction] + stepY[right]))
                    newDirection = direction;
                else
                    newDirection = right;
                if (newDirection != direction && (x != start.X || y != start.Y))
                    outline.Add(new Point(x * cellWidth, y * cellHeight));
                direction = newDirection;
            }
            while (x != start.X || y != start.Y || direction != (int)TraceDirection.Right);

            return outline.ToArray();
        }

        /// <summary>
        /// Returns whether the cell beside the corner (x, y) toward (dx, dy) belongs to the group.
        /// </summary>
        private static bool IsCellSet(bool[] grid, int cellCountX, int cellCountY, int x, int y, int dx, int dy)
        {
            int cellX = dx > 0 ? x : x - 1;
            int cellY = dy > 0 ? y : y - 1;
            if (cellX < 0 || cellY < 0 || cellX >= cellCountX || cellY >= cellCountY)
                return false;
            return grid[cellY * cellCountX + cellX];
        }

        private enum TraceDirection
        {
            Right = 0,
            Up = 1,
            Left = 2,
            Down = 3,
        }
    }
}
