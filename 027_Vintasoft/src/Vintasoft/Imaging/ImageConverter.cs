using System.Drawing;

namespace Vintasoft.Imaging
{
    /// <summary>
    /// Converts images to other representations.
    /// </summary>
    public static class ImageConverter
    {

        /// <summary>
        /// Fills <paramref name="map"/> (row by row, <paramref name="width"/> values a row) with
        /// <b>true</b> for the dark pixels (luminance below the middle) of the image.
        /// </summary>
        public static void CreatePixelMap(VintasoftImage image, int width, int height, bool[] map)
        {
            PixelManipulator pixels = image.OpenPixelManipulator();
            pixels.LockPixels(new Rectangle(0, 0, image.Width, image.Height), BitmapLockMode.Read);
            if (image.PixelFormat == PixelFormat.BlackWhite || image.PixelFormat == PixelFormat.Indexed1)
            {
                bool[] darkIndex = new bool[2];
                for (int i = 0; i < 2; i++)
                    darkIndex[i] = IsDark(image.Palette.GetColor(i));
                bool[] row = new bool[width + 8];
                for (int y = 0; y < height; y++)
                {
                    pixels.ReadBlackWhiteRow(width, y, row);
                    for (int x = 0; x < width; x++)
                        map[y * width + x] = darkIndex[row[x] ? 1 : 0];
                }
            }
            else
            {
                for (int y = 0; y < height; y++)
                    for (int x = 0; x < width; x++)
                        map[y * width + x] = IsDark(pixels.GetPixelArgbColor(x, y));
            }
            pixels.UnlockPixels();
            image.ClosePixelManipulator(false);
        }

        static bool IsDark(int argb)
        {
            System.Drawing.Color c = System.Drawing.Color.FromArgb(argb);
            return c.R * 299 + c.G * 587 + c.B * 114 < 128000;
        }

    }
}
