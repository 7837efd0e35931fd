using System.Drawing;

using Vintasoft.Imaging;

namespace App.Resources
{
    /// <summary>
    /// The page bitmap that the regions of a JBIG2 page are drawn into.
    /// </summary>
    internal sealed class AndroidBitmap
    {
        private readonly BinaryBitmap bitmap;

        internal AndroidBitmap(int width, int height, Resolution resolution, bool defaultPixelValue)
        {
            bitmap = new BinaryBitmap(width, height, defaultPixelValue);
            bitmap.SetResolution(resolution);
        }

        /// <summary>
        /// Draws a region into the page with the specified combination operator.
        /// </summary>
        internal void Compose(BinaryBitmap region, int x, int y, ModeByte combinationOperator)
        {
            bitmap.Combine(region, x, y, combinationOperator);
        }

        /// <summary>
        /// Returns a copy of the specified rectangle of the page: the reference of a refinement region.
        /// </summary>
        internal BinaryBitmap GetRegion(int x, int y, int width, int height)
        {
            return bitmap.GetRegion(x, y, width, height);
        }

        /// <summary>
        /// Returns the page as a black-white image (index 0 black, index 1 white).
        /// </summary>
        internal VintasoftImage GetBitmap()
        {
            int width = bitmap.GetWidth();
            int height = bitmap.GetHeight();
            VintasoftImage image = new VintasoftImage(width, height, PixelFormat.BlackWhite);
            image.Resolution = bitmap.GetResolution();
            PixelManipulator pixels = image.OpenPixelManipulator();
            try
            {
                pixels.LockPixels(new Rectangle(0, 0, width, height), BitmapLockMode.ReadWrite);
                byte[] data = bitmap.GetData();
                int stride = bitmap.GetStride();
                byte[] row = new byte[stride];
                for (int y = 0; y < height; y++)
                {
                    for (int i = 0; i < stride; i++)
                        row[i] = (byte)~data[y * stride + i];
                    pixels.WriteRowData(y, row);
                }
            }
            finally
            {
                pixels.UnlockPixels();
                image.ClosePixelManipulator(true);
            }
            return image;
        }
    }
}
