using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Vintasoft.Imaging;
using Xunit;

namespace Tests
{
    /// <summary>
    /// 027 part A: the image model. A BMP and a PNG made here are joined to VintasoftImage through
    /// the library's GDI+ bridge, a pixel is changed through PixelManipulator, the image is saved
    /// and loaded back. (The library's own BMP/PNG codecs are part B.)
    /// </summary>
    public class ImageModelTests
    {
        public ImageModelTests()
        {
            TestLicence.Use();
        }

        static byte[] MakeImage(ImageFormat format)
        {
            using (Bitmap bitmap = new Bitmap(5, 4, System.Drawing.Imaging.PixelFormat.Format24bppRgb))
            using (MemoryStream stream = new MemoryStream())
            {
                bitmap.SetResolution(150, 200);
                using (Graphics g = Graphics.FromImage(bitmap))
                    g.Clear(Color.White);
                bitmap.Save(stream, format);
                return stream.ToArray();
            }
        }

        static int ReadPixel(byte[] file, int x, int y)
        {
            using (Image source = Image.FromStream(new MemoryStream(file)))
            using (VintasoftImage image = new VintasoftImage(source))
            {
                PixelManipulator pm = image.OpenPixelManipulator();
                pm.LockPixels(new Rectangle(0, 0, image.Width, image.Height), BitmapLockMode.Read);
                int color = pm.GetPixelArgbColor(x, y) & 0xFFFFFF;
                pm.UnlockPixels();
                image.ClosePixelManipulator(false);
                return color;
            }
        }

        [Theory]
        [InlineData("bmp")]
        [InlineData("png")]
        public void LoadChangePixelSaveAndLoadBack(string kind)
        {
            ImageFormat format = kind == "bmp" ? ImageFormat.Bmp : ImageFormat.Png;
            byte[] saved;
            using (Image source = Image.FromStream(new MemoryStream(MakeImage(format))))
            using (VintasoftImage image = new VintasoftImage(source))
            {
                Assert.Equal(5, image.Width);
                Assert.Equal(4, image.Height);
                Assert.True(image.PixelFormat == Vintasoft.Imaging.PixelFormat.Bgr24 || image.PixelFormat == Vintasoft.Imaging.PixelFormat.Bgra32);
                Assert.Equal(source.HorizontalResolution, image.Resolution.Horizontal);
                Assert.Equal(source.VerticalResolution, image.Resolution.Vertical);
                image.Resolution = new Resolution(150, 200);

                PixelManipulator pm = image.OpenPixelManipulator();
                pm.LockPixels(new Rectangle(0, 0, image.Width, image.Height), BitmapLockMode.ReadWrite);
                pm.SetPixelArgbColor(2, 1, unchecked((int)0xFF102030));
                pm.UnlockPixels();
                image.ClosePixelManipulator(true);
                Assert.True(image.IsChanged);

                using (Bitmap bitmap = image.GetAsBitmap())
                using (MemoryStream output = new MemoryStream())
                {
                    Assert.Equal(150f, bitmap.HorizontalResolution);
                    Assert.Equal(200f, bitmap.VerticalResolution);
                    bitmap.Save(output, format);
                    saved = output.ToArray();
                }
            }
            Assert.Equal(0x102030, ReadPixel(saved, 2, 1));
            Assert.Equal(0xFFFFFF, ReadPixel(saved, 0, 0));
        }

        [Fact]
        public void PixelOutsideTheLockedImageIsRefused()
        {
            using (VintasoftImage image = new VintasoftImage(3, 2, Vintasoft.Imaging.PixelFormat.Bgr24))
            {
                PixelManipulator pm = image.OpenPixelManipulator();
                pm.LockPixels(new Rectangle(0, 0, 3, 2), BitmapLockMode.ReadWrite);
                Assert.Throws<ArgumentOutOfRangeException>(() => pm.SetPixelArgbColor(3, 0, 0));
                pm.UnlockPixels();
                image.ClosePixelManipulator(false);
            }
        }

        [Fact]
        public void CloneKeepsPixelsAndSizeApart()
        {
            using (VintasoftImage image = new VintasoftImage(3, 2, Vintasoft.Imaging.PixelFormat.Bgra32))
            {
                PixelManipulator pm = image.OpenPixelManipulator();
                pm.LockPixels(new Rectangle(0, 0, 3, 2), BitmapLockMode.ReadWrite);
                pm.SetPixelArgbColor(1, 1, unchecked((int)0xFF112233));
                pm.UnlockPixels();
                image.ClosePixelManipulator(true);

                using (VintasoftImage copy = (VintasoftImage)image.Clone())
                {
                    PixelManipulator cm = copy.OpenPixelManipulator();
                    cm.LockPixels(new Rectangle(0, 0, 3, 2), BitmapLockMode.ReadWrite);
                    Assert.Equal(unchecked((int)0xFF112233), cm.GetPixelArgbColor(1, 1));
                    cm.SetPixelArgbColor(1, 1, 0);
                    cm.UnlockPixels();
                    copy.ClosePixelManipulator(true);
                }

                pm = image.OpenPixelManipulator();
                pm.LockPixels(new Rectangle(0, 0, 3, 2), BitmapLockMode.Read);
                Assert.Equal(unchecked((int)0xFF112233), pm.GetPixelArgbColor(1, 1));
                pm.UnlockPixels();
                image.ClosePixelManipulator(false);
            }
        }
    }
}
