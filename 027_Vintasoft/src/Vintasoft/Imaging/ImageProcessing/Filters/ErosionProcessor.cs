using System;
using System.Collections.ObjectModel;
using System.Drawing;

using ColorConversion;

namespace Vintasoft.Imaging.ImageProcessing.Filters
{
    /// <summary>
    /// The order statistic an <see cref="ErosionProcessor"/> takes from the window of each pixel.
    /// </summary>
    internal enum ByteOrderMode
    {
        /// <summary>The largest value (white grows, black shrinks).</summary>
        Maximum,

        /// <summary>The smallest value (black grows, white shrinks).</summary>
        Minimum
    }

    /// <summary>
    /// Gives each pixel the largest value in a window around it: the colour and gray formats
    /// through <see cref="MaximumCommand"/>, a black-white image bit by bit.
    /// </summary>
    internal class ErosionProcessor : ProcessingCommandWithRegion
    {
        int _windowSize;

        ByteOrderMode _mode;

        /// <summary>
        /// By default rows and columns are both filtered, which together give a square window.
        /// </summary>
        ImageProcessingDirection _direction = ImageProcessingDirection.Horizontal | ImageProcessingDirection.Vertical;

        static ReadOnlyCollection<PixelFormat> _pixelFormats = new ReadOnlyCollection<PixelFormat>(
            new PixelFormat[] { PixelFormat.Bgr24, PixelFormat.Bgra32, PixelFormat.Gray8, PixelFormat.BlackWhite });

        internal ErosionProcessor(int windowSize, ByteOrderMode mode)
        {
            _windowSize = windowSize;
            _mode = mode;
        }

        public override string Name
        {
            get { return StringTable.GetErodeCommandName(); }
        }

        public override ReadOnlyCollection<PixelFormat> SupportedPixelFormats
        {
            get { return _pixelFormats; }
        }

        internal void SetFilterDirection(ImageProcessingDirection direction)
        {
            _direction = direction;
        }

        public override PixelFormat GetOutputPixelFormat(PixelFormat inputPixelFormat)
        {
            return IsPixelFormatSupported(inputPixelFormat) ? inputPixelFormat : PixelFormat.Undefined;
        }

        public override object Clone()
        {
            ErosionProcessor clone = new ErosionProcessor(_windowSize, _mode);
            CopyTo(clone);
            // The constructor does not take the direction, so it is copied separately.
            clone._direction = _direction;
            return clone;
        }

        /// <summary>
        /// The split and margin come from a MaximumCommand of the same window and direction in both
        /// modes.
        /// </summary>
        public override Rectangle[] GetRegionOptimalDecomposition(VintasoftImage image, Rectangle rect, int regionCount, out int requiredMargin)
        {
            return new MaximumCommand(_windowSize, _direction).GetRegionOptimalDecomposition(image, rect, regionCount, out requiredMargin);
        }

        protected override bool ProcessImageInPlace(VintasoftImage image)
        {
            // Every format except BlackWhite goes to the byte filter. Its progress and cancel pass
            // through Filter_Progress.
            if (image.PixelFormat != PixelFormat.BlackWhite)
            {
                ProcessingCommandWithRegion filter = _mode == ByteOrderMode.Maximum
                    ? new MaximumCommand(_windowSize, _direction)
                    : new MinimumCommand(_windowSize, _direction);
                filter.RegionOfInterest = RegionOfInterest;
                filter.IsNested = true;
                filter.Progress += Filter_Progress;
                return filter.ExecuteInPlace(image);
            }

            Rectangle rect = GetSafeRegionOfInterest(image);
            // A window of 5 gives radius 2, covering 2 pixels on each side. A window of 1, or an
            // empty region, returns false and leaves the image untouched.
            int radius = _windowSize / 2;
            if (radius == 0 || rect.Width == 0 || rect.Height == 0)
                return false;
            int width = image.Width;
            int height = image.Height;
            PixelManipulator pixels = image.GetPixelManipulator();
            pixels.LockPixels(new Rectangle(0, 0, width, height), BitmapLockMode.ReadWrite);
            // The whole image is read, not just the region, because windows at the region's edge
            // reach pixels outside it.
            bool[][] rows = new bool[height][];
            for (int y = 0; y < height; y++)
            {
                rows[y] = new bool[width];
                pixels.ReadBlackWhiteRow(width, y, rows[y]);
            }
            // Results go into a copy, so every window reads original values and not pixels already
            // updated.
            bool[][] result = new bool[height][];
            for (int y = 0; y < height; y++)
                result[y] = (bool[])rows[y].Clone();
            bool grow = _mode == ByteOrderMode.Maximum;

            // the window maximum of a 1-bit image: a pixel is set when any pixel of its window is
            // set (the minimum: cleared when any is clear); rows first, then columns
            if ((_direction & ImageProcessingDirection.Horizontal) != 0)
            {
                // The scan stops as soon as a window pixel equals grow. With grow true and radius
                // 1, the row 0 0 1 0 becomes 0 1 1 1.
                for (int y = rect.Top; y < rect.Bottom; y++)
                    for (int x = rect.Left; x < rect.Right; x++)
                        for (int i = Math.Max(0, x - radius); i <= Math.Min(width - 1, x + radius) && result[y][x] != grow; i++)
                            result[y][x] = rows[y][i];
            }
            if ((_direction & ImageProcessingDirection.Vertical) != 0)
            {
                // The column pass reads a snapshot of the row pass. With both passes the window is
                // (2r+1) by (2r+1).
                bool[][] source = new bool[height][];
                for (int y = 0; y < height; y++)
                    source[y] = (bool[])result[y].Clone();
                for (int y = rect.Top; y < rect.Bottom; y++)
                {
                    for (int x = rect.Left; x < rect.Right; x++)
                        for (int j = Math.Max(0, y - radius); j <= Math.Min(height - 1, y + radius) && result[y][x] != grow; j++)
                            result[y][x] = source[j][x];
                    // Progress is reported only in the column pass. On cancel the pixels are
                    // released without being saved and all results are dropped.
                    if (!RaiseProgress((y - rect.Top) * 100f / rect.Height, true))
                    {
                        pixels.UnlockPixels();
                        image.ClosePixelManipulator(false);
                        return false;
                    }
                }
            }

            // Bits are packed with the first pixel in the high bit: pixel 10 goes to byte 1, mask
            // 0x20. The row is cleared each time so that bits past the width stay 0.
            byte[] row = new byte[pixels.RowWidthInBytes];
            for (int y = rect.Top; y < rect.Bottom; y++)
            {
                Array.Clear(row, 0, row.Length);
                for (int x = 0; x < width; x++)
                    if (result[y][x])
                        row[x >> 3] |= (byte)(0x80 >> (x & 7));
                pixels.WriteRowData(y, row, 0, row.Length);
            }
            pixels.UnlockPixels();
            image.ClosePixelManipulator(true);
            return true;
        }

        /// <summary>
        /// Passes the inner filter's progress on and sends a cancel from this command's listeners
        /// back to it.
        /// </summary>
        void Filter_Progress(object sender, ImageProcessingProgressEventArgs e)
        {
            e.Cancel = !RaiseProgress(e.Progress, e.CanCancel);
        }
    }
}
