using System;
using System.Collections.ObjectModel;
using System.Drawing;

using ColorConversion;

namespace Vintasoft.Imaging.ImageProcessing.Filters
{
    /// <summary>
    /// Dilates the dark content of an image: each pixel takes the minimum of its window (the
    /// counterpart of <see cref="ErodeCommand"/>, which takes the maximum).
    /// </summary>
    public class DilateCommand : ProcessingCommandWithRegion
    {
        static ReadOnlyCollection<PixelFormat> _pixelFormats = new ReadOnlyCollection<PixelFormat>(
            new PixelFormat[] { PixelFormat.Bgr24, PixelFormat.Bgra32, PixelFormat.Gray8, PixelFormat.BlackWhite });

        int _windowSize;

        public DilateCommand(int windowSize)
        {
            _windowSize = windowSize;
        }

        public override string Name
        {
            get { return "Dilate"; }
        }

        public override ReadOnlyCollection<PixelFormat> SupportedPixelFormats
        {
            get { return _pixelFormats; }
        }

        public override PixelFormat GetOutputPixelFormat(PixelFormat inputPixelFormat)
        {
            return IsPixelFormatSupported(inputPixelFormat) ? inputPixelFormat : PixelFormat.Undefined;
        }

        public override object Clone()
        {
            DilateCommand clone = new DilateCommand(_windowSize);
            CopyTo(clone);
            return clone;
        }

        protected override bool ProcessImageInPlace(VintasoftImage image)
        {
            if (image.PixelFormat != PixelFormat.BlackWhite)
            {
                MinimumCommand filter = new MinimumCommand(_windowSize);
                filter.RegionOfInterest = RegionOfInterest;
                filter.IsNested = true;
                return filter.ExecuteInPlace(image);
            }

            Rectangle rect = GetSafeRegionOfInterest(image);
            int radius = _windowSize / 2;
            if (radius == 0 || rect.Width == 0 || rect.Height == 0)
                return false;
            int width = image.Width;
            int height = image.Height;
            PixelManipulator pixels = image.GetPixelManipulator();
            pixels.LockPixels(new Rectangle(0, 0, width, height), BitmapLockMode.ReadWrite);
            bool[][] rows = new bool[height][];
            for (int y = 0; y < height; y++)
            {
                rows[y] = new bool[width];
                pixels.ReadBlackWhiteRow(width, y, rows[y]);
            }

            // the window minimum of a 1-bit image: a pixel stays set only when every pixel of its
            // window is set; rows first, then columns
            bool[][] horizontal = new bool[height][];
            for (int y = 0; y < height; y++)
            {
                horizontal[y] = (bool[])rows[y].Clone();
                if (y < rect.Top || y >= rect.Bottom)
                    continue;
                for (int x = rect.Left; x < rect.Right; x++)
                    for (int i = Math.Max(0, x - radius); i <= Math.Min(width - 1, x + radius) && horizontal[y][x]; i++)
                        horizontal[y][x] = rows[y][i];
            }
            bool[][] result = new bool[height][];
            for (int y = 0; y < height; y++)
                result[y] = (bool[])horizontal[y].Clone();
            for (int y = rect.Top; y < rect.Bottom; y++)
                for (int x = rect.Left; x < rect.Right; x++)
                    for (int j = Math.Max(0, y - radius); j <= Math.Min(height - 1, y + radius) && result[y][x]; j++)
                        result[y][x] = horizontal[j][x];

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
    }
}
