using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Vintasoft.Imaging;
using Vintasoft.Imaging.ColorManagement;
using Vintasoft.Imaging.ColorManagement.Icc;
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
        /// <summary>
        /// A grayscale display profile: header, a gray tone curve (gamma 2.2) and the media white point.
        /// </summary>
        static byte[] MakeGrayProfile()
        {
            using (MemoryStream stream = new MemoryStream())
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                Action<uint> u32 = v => { writer.Write((byte)(v >> 24)); writer.Write((byte)(v >> 16)); writer.Write((byte)(v >> 8)); writer.Write((byte)v); };
                u32(0); u32(0); u32(0x02100000); u32(0x6D6E7472); u32(0x47524159); u32(0x58595A20);
                writer.Write(new byte[12]);
                u32(0x61637370);
                writer.Write(new byte[24]);
                u32(0);
                u32(63190); u32(65536); u32(54061);
                writer.Write(new byte[48]);
                u32(2);
                u32(0x6B545243); u32(128 + 4 + 24); u32(14);
                u32(0x77747074); u32(128 + 4 + 24 + 16); u32(20);
                u32(0x63757276); u32(0); u32(1); writer.Write((byte)2); writer.Write((byte)51); writer.Write(new byte[2]);
                u32(0x58595A20); u32(0); u32(63190); u32(65536); u32(54061);
                byte[] data = stream.ToArray();
                data[0] = (byte)(data.Length >> 24); data[1] = (byte)(data.Length >> 16); data[2] = (byte)(data.Length >> 8); data[3] = (byte)data.Length;
                return data;
            }
        }

        [Fact]
        public void GrayProfileGivesItsToneCurveToThePcs()
        {
            IccProfile profile = new IccProfile(MakeGrayProfile());
            Assert.Equal(ColorSpaceType.Gray, profile.DeviceColorSpace);
            ColorTransform transform = profile.GetDeviceToPcsTransform();
            double[] xyz = new double[3];
            transform.Transform(new double[] { 0.5 }, xyz);
            Assert.Equal(Math.Pow(0.5, 2.2), xyz[1], 2);
        }

        [Fact]
        public void TruncatedProfileIsRefused()
        {
            byte[] data = MakeGrayProfile();
            Array.Resize(ref data, 100);
            Assert.ThrowsAny<Exception>(() => new IccProfile(data));
        }

        [Fact]
        public void CmykIsConvertedToBgrByTheDefaultTransforms()
        {
            ColorManagementDecodeSettings settings = new ColorManagementDecodeSettings();
            settings.AllowSimpleColorTransforms = true;
            ColorTransform transform = settings.GetColorTransform(ColorSpaceFormats.Cmyk, ColorSpaceFormats.Bgr);
            byte[] bgr = new byte[6];
            transform.Transform8bitVector(new byte[] { 0, 0, 0, 0, 0, 255, 255, 0 }, 0, 2, bgr, 0);
            Assert.True(bgr[0] > 245 && bgr[1] > 245 && bgr[2] > 245);
            Assert.True(bgr[3] < 10 && bgr[4] < 10 && bgr[5] > 200);
        }
    }
}
