using System;
using System.Drawing;
using Vintasoft.Imaging;
using Vintasoft.Imaging.ImageProcessing;

namespace ColorConversion
{
    internal partial class SmoothingCommand
    {
        internal TableSelector GetSelector()
        {
            return selector;
        }

        internal int GetWindowSize()
        {
            return windowSize;
        }

        internal ImageProcessingDirection GetDirection()
        {
            return direction;
        }

        internal void SetDirection(ImageProcessingDirection value)
        {
            direction = value;
        }

        internal RgbColorChannel GetColorChannel()
        {
            return colorChannel;
        }

        internal void SetColorChannel(RgbColorChannel value)
        {
            colorChannel = value;
        }

        /// <summary>
        /// Moves the window buffer one row down: drops its first row and reads the next image row
        /// (if any) into its last row.
        /// </summary>
        private static void UpdateWindowRows(byte[] windowRows, PixelManipulator pixelManipulator, bool horizontalOnly, int y, int verticalRadius, int lockedHeight, int rowWidth)
        {
            // The window holds 2·verticalRadius + 1 rows, or a single row when the filter is
            // horizontal only.
            int rowCount = horizontalOnly ? 1 : verticalRadius * 2 + 1;
            int nextRow = y + verticalRadius + 1;
            // Near the bottom there is no row left to bring in, so the window stays where it is.
            if (nextRow >= lockedHeight)
                return;
            if (rowCount > 1)
                Buffer.BlockCopy(windowRows, rowWidth, windowRows, 0, rowWidth * (rowCount - 1));
            pixelManipulator.ReadRowData(nextRow, windowRows, rowWidth * (rowCount - 1), rowWidth);
        }

        /// <summary>
        /// Smooths the locked area of 8-bpp gray image.
        /// </summary>
        private void ApplySmoothingForGrayImageInPlace(PixelManipulator pixelManipulator, Rectangle lockedRect, Rectangle processingRect)
        {
            int startX = Math.Max(0, processingRect.X - lockedRect.X);
            int endX = processingRect.Width + startX;
            int startY = Math.Max(0, processingRect.Y - lockedRect.Y);
            int endY = processingRect.Height + startY;
            // Example: windowSize 5 gives radius 2 and a 5×5 window of up to 25 values.
            int radius = windowSize / 2;
            int verticalRadius = radius;
            int windowRowCount = 0;
            // The filter is horizontal only when Horizontal is set and Vertical is not. If neither
            // flag is set, windowRowCount stays 0, every pixel is skipped and the rows are written
            // back unchanged.
            bool horizontalOnly = (direction & ImageProcessingDirection.Horizontal) != 0 && (direction & ImageProcessingDirection.Vertical) == 0;
            if (horizontalOnly)
            {
                verticalRadius = 0;
                windowRowCount = 1;
            }
            int rowWidth = pixelManipulator.RowWidthInBytes;
            byte[] windowRows = new byte[rowWidth * (verticalRadius * 2 + 1)];
            byte[] values = new byte[windowSize * windowSize];
            byte[] row = new byte[rowWidth];
            int firstRow = (startY == 0 || verticalRadius >= startY) ? 0 : radius;
            // The window is pre-filled with its first rows, but never more rows than the locked
            // area has.
            for (int i = 0; i < verticalRadius * 2 + 1 && i < lockedRect.Height; i++)
                pixelManipulator.ReadRowData(i + firstRow, windowRows, rowWidth * i, rowWidth);

            // Progress is reported only when the integer percentage changes. Example: 400 rows
            // gives a scale of 0.25, so a report goes out every 4 rows.
            float progressScale = 100f / (endY - startY);
            int progress = 0;
            for (int y = startY; y < endY; y++)
            {
                if ((int)((y - startY) * progressScale) != progress)
                {
                    progress = (int)((y - startY) * progressScale);
                    // A cancel returns at once. Rows already written stay smoothed.
                    if (!RaiseProgress(progress, true))
                        return;
                }
                // The row is copied from the image, so columns outside startX..endX are written
                // back unchanged.
                pixelManipulator.ReadRowData(y, row, 0, rowWidth);
                if ((direction & ImageProcessingDirection.Vertical) != 0)
                    windowRowCount = Math.Min(verticalRadius, lockedRect.Height - 1 - y) + Math.Min(y, verticalRadius) + 1;

                for (int x = startX; x < endX; x++)
                {
                    int windowLeft = 0;
                    int windowRight = 1;
                    if ((direction & ImageProcessingDirection.Horizontal) != 0)
                    {
                        // The window is clipped at the left and right edges, and windowRight is
                        // exclusive. Example: x = 1, radius 2 gives columns -1..2. Without the
                        // Horizontal flag the window is column x alone.
                        windowLeft = Math.Max(-radius, -x);
                        windowRight = Math.Min(radius + 1, lockedRect.Width - x);
                    }
                    int count = 0;
                    int sum = 0;
                    int min = 255;
                    int max = 0;
                    for (int i = 0; i < windowRowCount; i++)
                    {
                        int offset = rowWidth * i + x + windowLeft;
                        for (int j = windowLeft; j < windowRight; j++, offset++)
                        {
                            byte value = windowRows[offset];
                            values[count++] = value;
                            sum += value;
                            if (value < min)
                                min = value;
                            if (value > max)
                                max = value;
                        }
                    }
                    // A pixel with no samples keeps its value.
                    if (count == 0)
                        continue;
                    switch (selector)
                    {
                        case TableSelector.Midpoint:
                            row[x] = (byte)((min + max) / 2);
                            break;
                        case TableSelector.Mean:
                            // Integer division truncates. Example: the values 10 and 11 give 10.
                            row[x] = (byte)(sum / count);
                            break;
                        case TableSelector.Median:
                            // Only the first count entries are sorted. For an even count the upper
                            // middle value is taken; for example, 4 values give index 2.
                            Array.Sort<byte>(values, 0, count);
                            row[x] = values[count / 2];
                            break;
                    }
                }
                pixelManipulator.WriteRowData(y, row, 0, rowWidth);
                // The window stays at the top until y reaches verticalRadius. After that it moves
                // down one row per row processed, and it only ever reads row y + verticalRadius +
                // 1, which has not been written yet. So every output pixel is computed from
                // original values.
                if (y - verticalRadius >= 0)
                    UpdateWindowRows(windowRows, pixelManipulator, horizontalOnly, y, verticalRadius, lockedRect.Height, rowWidth);
            }
        }
    }
}
