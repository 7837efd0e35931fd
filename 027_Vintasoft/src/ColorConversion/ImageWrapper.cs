namespace ColorConversion {
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Runtime.InteropServices;

    using Vintasoft.Imaging;

    /// <summary>
    /// A GDI+ image over the pixels of a <see cref="VintasoftBitmap"/>: drawing goes to a GDI+ copy, whose pixels
    /// are written back to a 32-bit BGRA bitmap when the wrapper is disposed.
    /// </summary>
    internal class ImageWrapper : IDisposable {
        VintasoftBitmap bitmap;
        Bitmap image;

        ImageWrapper(VintasoftBitmap bitmap) {
            this.bitmap = bitmap;
            this.image = GdiBitmapAdapter.CopyToBitmap(bitmap, false);
        }

        internal static ImageWrapper FromBitmap(VintasoftBitmap bitmap) {
            return new ImageWrapper(bitmap);
        }

        internal Image GetImage() {
            return image;
        }

        public void Dispose() {
            if (image == null)
                return;
            if (bitmap.PixelFormat == Vintasoft.Imaging.PixelFormat.Bgra32) {
                BitmapData data = image.LockBits(new Rectangle(0, 0, image.Width, image.Height), ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                IntPtr pixels = bitmap.LockPixels();
                byte[] row = new byte[image.Width * 4];
                for (int y = 0; y < image.Height; y++) {
                    Marshal.Copy(new IntPtr(data.Scan0.ToInt64() + (long)y * data.Stride), row, 0, row.Length);
                    Marshal.Copy(row, 0, new IntPtr(pixels.ToInt64() + (long)y * bitmap.Stride), row.Length);
                }
                bitmap.ReleasePixels();
                image.UnlockBits(data);
            }
            image.Dispose();
            image = null;
        }
    }
}
