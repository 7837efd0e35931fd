using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace Vintasoft.Imaging.Utils
{
    public static partial class GraphicsUtils
    {

        /// <summary>
        /// Fills a graphics path (white on black) into the pixels of the part of the area
        /// 0, 0, <i>width</i>, <i>height</i> (cut by <i>clip</i> when given) that the path covers.
        /// Pixel centres lie on integer coordinates, as in a GDI+ fill: a path from 0 to 10 covers
        /// pixels 0 to 9 of the 11 pixels of its bounds.
        /// </summary>
        /// <param name="path">The path to fill.</param>
        /// <param name="clip">The clip region, or null.</param>
        /// <param name="width">The width of the area.</param>
        /// <param name="height">The height of the area.</param>
        /// <param name="antialias">Whether the path edges are smoothed.</param>
        /// <param name="pixelFormat">The pixel format of the pixels.</param>
        /// <param name="pixels">The pixels of <i>bounds</i>, rows padded to four bytes.</param>
        /// <param name="bounds">The part of the area that the path covers.</param>
        /// <returns><b>false</b> if the path covers no part of the area.</returns>
        public static bool RasterizeGraphicsPath(GraphicsPath path, Region clip, int width, int height, bool antialias, PixelFormat pixelFormat, out byte[] pixels, out Rectangle bounds)
        {
            RectangleF pathBounds = path.GetBounds();
            bounds = Rectangle.Intersect(
                Rectangle.FromLTRB((int)System.Math.Floor(pathBounds.Left), (int)System.Math.Floor(pathBounds.Top), (int)System.Math.Ceiling(pathBounds.Right) + 1, (int)System.Math.Ceiling(pathBounds.Bottom) + 1),
                new Rectangle(0, 0, width, height));
            pixels = null;
            if (bounds.Width <= 0 || bounds.Height <= 0)
                return false;

            System.Drawing.Imaging.PixelFormat format = VintasoftImage.ConvertPixelFormat(pixelFormat);
            using (Bitmap bitmap = new Bitmap(bounds.Width, bounds.Height, format))
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    g.Clear(Color.Black);
                    g.SmoothingMode = antialias ? SmoothingMode.AntiAlias : SmoothingMode.None;
                    g.TranslateTransform(-bounds.X - 0.5f, -bounds.Y - 0.5f);
                    if (clip != null)
                        g.Clip = clip;
                    g.FillPath(Brushes.White, path);
                }
                BitmapData data = bitmap.LockBits(new Rectangle(0, 0, bounds.Width, bounds.Height), ImageLockMode.ReadOnly, format);
                try
                {
                    pixels = new byte[data.Stride * bounds.Height];
                    Marshal.Copy(data.Scan0, pixels, 0, pixels.Length);
                }
                finally
                {
                    bitmap.UnlockBits(data);
                }
            }
            return true;
        }

    }
}
