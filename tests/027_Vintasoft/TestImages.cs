using System.Drawing;
using Vintasoft.Imaging;

namespace Tests
{
    /// <summary>
    /// The test images and pixel reads the 027 test files share (imported by "using static").
    /// </summary>
    static class TestImages
    {
        /// <summary>
        /// A Bgr24 image whose left half (x &lt; w / 2) has one colour and right half another.
        /// </summary>
        public static VintasoftImage MakeSplit(int w, int h, int leftArgb, int rightArgb)
        {
            VintasoftImage image = new VintasoftImage(w, h, PixelFormat.Bgr24);
            PixelManipulator pm = image.OpenPixelManipulator();
            pm.LockPixels(new Rectangle(0, 0, w, h), BitmapLockMode.Write);
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                    pm.SetPixelArgbColor(x, y, x < w / 2 ? leftArgb : rightArgb);
            pm.UnlockPixels();
            image.ClosePixelManipulator(true);
            return image;
        }

        public static VintasoftImage MakeBgr24(int w, int h, int argb)
        {
            return MakeSplit(w, h, argb, argb);
        }

        /// <summary>
        /// The pixel's colour as 0xRRGGBB, read through PixelManipulator.
        /// </summary>
        public static int PixelAt(VintasoftImage image, int x, int y)
        {
            PixelManipulator pm = image.OpenPixelManipulator();
            pm.LockPixels(new Rectangle(0, 0, image.Width, image.Height), BitmapLockMode.Read);
            int c = pm.GetPixelArgbColor(x, y);
            pm.UnlockPixels();
            image.ClosePixelManipulator(false);
            return c & 0xFFFFFF;
        }
    }
}
