using System;
using System.Drawing;
using System.IO;

using Vintasoft.Imaging;
using Vintasoft.Imaging.Codecs;
using Vintasoft.Imaging.Codecs.Encoders;
using Vintasoft.Imaging.Codecs.ImageFiles.Jpeg2000;
using Vintasoft.Imaging.Codecs.Jpeg2000;
using Vintasoft.Imaging.Metadata;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Round trips through the JPEG 2000 encoder and decoder on small images built in memory. Pixel
    /// comparisons leave out alpha.
    /// </summary>
    public class Jpeg2000Tests
    {
        // Images stay at 32 pixels or less on one side: larger pages get the codec's label
        // overlay (Jpeg2000Page), which would change pixels on purpose.
        const int W = 32;
        /// <summary>
        /// Height differs from width, so a swapped width and height fails the size checks.
        /// </summary>
        const int H = 24;

        public Jpeg2000Tests()
        {
            // xUnit creates a new instance for every test, so the licence is applied before each
            // one.
            TestLicence.Use();
        }

        static VintasoftImage MakeImage(Func<int, int, int> rgb)
        {
            VintasoftImage image = new VintasoftImage(W, H, Vintasoft.Imaging.PixelFormat.Bgr24);
            PixelManipulator pm = image.OpenPixelManipulator();
            pm.LockPixels(new Rectangle(0, 0, W, H), BitmapLockMode.ReadWrite);
            for (int y = 0; y < H; y++)
                for (int x = 0; x < W; x++)
                    pm.SetPixelArgbColor(x, y, unchecked((int)0xFF000000) | rgb(x, y));
            pm.UnlockPixels();
            image.ClosePixelManipulator(true);
            return image;
        }

        static int[] Pixels(VintasoftImage image)
        {
            PixelManipulator pm = image.OpenPixelManipulator();
            pm.LockPixels(new Rectangle(0, 0, image.Width, image.Height), BitmapLockMode.Read);
            int[] result = new int[image.Width * image.Height];
            for (int y = 0; y < image.Height; y++)
                for (int x = 0; x < image.Width; x++)
                    result[y * image.Width + x] = pm.GetPixelArgbColor(x, y) & 0xFFFFFF;
            pm.UnlockPixels();
            image.ClosePixelManipulator(false);
            return result;
        }

        static MemoryStream Encode(VintasoftImage image, Jpeg2000CompressionType compression, Jpeg2000FileFormat format)
        {
            Jpeg2000EncoderSettings settings = new Jpeg2000EncoderSettings();
            settings.CompressionType = compression;
            settings.FileFormat = format;
            MemoryStream stream = new MemoryStream();
            using (Jpeg2000Encoder encoder = new Jpeg2000Encoder(settings))
                encoder.SaveImage(image, stream, (Vintasoft.Imaging.Utils.IProgressController)null);
            // Rewound so that the reader starts at the first byte rather than at the end the
            // encoder left.
            stream.Position = 0;
            return stream;
        }

        static int Noise(int x, int y)
        {
            // Large, unrelated steps between neighbours put detail into every bit, which a lossy
            // path would not keep.
            int v = (x * 7919 + y * 104729 + x * y * 31) & 0xFFFFFF;
            // The shifted copy has fewer bits, so the result stays within 24 bits and alpha stays
            // clear.
            return v ^ (v >> 7);
        }

        [Fact]
        public void LosslessJp2DecodesToTheSamePixels()
        {
            using (VintasoftImage image = MakeImage(Noise))
            using (MemoryStream stream = Encode(image, Jpeg2000CompressionType.Lossless, Jpeg2000FileFormat.Jp2File))
            using (Jpeg2000Decoder decoder = new Jpeg2000Decoder(stream))
            using (VintasoftImage decoded = decoder.GetImage(0))
            {
                Assert.Equal(W, decoded.Width);
                Assert.Equal(H, decoded.Height);
                Assert.Equal(Pixels(image), Pixels(decoded));
            }
        }

        [Fact]
        public void LossyJ2kStaysWithinFourLevelsOfASmoothImage()
        {
            // Each channel fits in a byte: red goes up to 31*8 = 248, green up to 23*10 = 230, and
            // blue up to 31*4 + 23*3 = 193.
            using (VintasoftImage image = MakeImage((x, y) => ((x * 8) << 16) | ((y * 10) << 8) | (x * 4 + y * 3)))
            using (MemoryStream stream = Encode(image, Jpeg2000CompressionType.Lossy, Jpeg2000FileFormat.J2kFile))
            using (Jpeg2000File file = new Jpeg2000File(stream))
            using (VintasoftImage decoded = file.Page.GetImage())
            {
                Assert.Equal(Jpeg2000FileFormat.J2kFile, file.Page.FileFormat);
                int[] a = Pixels(image), b = Pixels(decoded);
                int max = 0;
                // The worst difference is taken over all three channels, one byte at a time rather
                // than on the packed value.
                for (int i = 0; i < a.Length; i++)
                    for (int shift = 0; shift < 24; shift += 8)
                        max = Math.Max(max, Math.Abs(((a[i] >> shift) & 0xFF) - ((b[i] >> shift) & 0xFF)));
                Assert.InRange(max, 0, 4);
            }
        }

        [Fact]
        public void FileResavedWithNewResolutionReadsItBack()
        {
            MemoryStream resaved = new MemoryStream();
            using (VintasoftImage image = MakeImage(Noise))
            using (MemoryStream stream = Encode(image, Jpeg2000CompressionType.Lossless, Jpeg2000FileFormat.Jp2File))
            using (Jpeg2000File file = new Jpeg2000File(stream))
            {
                // The resolution is changed on the loaded page and written with Save, without
                // encoding the image again.
                file.Page.Resolution = new Resolution(300, 150);
                file.Save(resaved);
            }
            resaved.Position = 0;
            using (Jpeg2000File file = new Jpeg2000File(resaved))
            {
                Assert.True(file.Page.HasResolution);
                // Compared to two decimal places.
                Assert.Equal(300f, file.Page.Resolution.Horizontal, 2);
                Assert.Equal(150f, file.Page.Resolution.Vertical, 2);
                using (VintasoftImage decoded = file.Page.GetImage())
                using (VintasoftImage image = MakeImage(Noise))
                    Assert.Equal(Pixels(image), Pixels(decoded));
            }
        }

        [Fact]
        public void RectangleAtScaleTwoIsHalfTheImage()
        {
            using (VintasoftImage image = MakeImage((x, y) => x < W / 2 ? 0x204060 : 0xC0A080))
            using (MemoryStream stream = Encode(image, Jpeg2000CompressionType.Lossless, Jpeg2000FileFormat.Jp2File))
            using (Jpeg2000Decoder decoder = new Jpeg2000Decoder(stream))
            using (VintasoftImage half = decoder.GetImageRect(0, 0, 2, null))
            {
                // 32 x 24 halves to 16 x 12.
                Assert.Equal(W / 2, half.Width);
                Assert.Equal(H / 2, half.Height);
                int[] p = Pixels(half);
                // The colour edge falls at column 8 of 16. The first and last columns lie well
                // away from it, so they must keep the pure colours.
                Assert.Equal(0x204060, p[0]);
                Assert.Equal(0xC0A080, p[half.Width - 1]);
            }
        }

        [Fact]
        public void PageMetadataTellsFileTypeColourSpaceAndResolution()
        {
            using (VintasoftImage image = MakeImage(Noise))
            {
                // Set before encoding, so the metadata shows the image's resolution carried into
                // the file.
                image.Resolution = new Resolution(200, 100);
                using (MemoryStream stream = Encode(image, Jpeg2000CompressionType.Lossless, Jpeg2000FileFormat.Jp2File))
                using (Jpeg2000Decoder decoder = new Jpeg2000Decoder(stream))
                {
                    Jpeg2000PageMetadata metadata = (Jpeg2000PageMetadata)decoder.GetPageMetadata(0);
                    Assert.Equal(Jpeg2000FileFormat.Jp2File, metadata.FileFormat);
                    // The brand is a four-character code, hence the trailing space.
                    Assert.Equal("jp2 ", metadata.Brand);
                    Assert.Equal(16, metadata.ColorSpaceSpecifications[0].ColorSpaceType);
                    // Three components, as the source is Bgr24.
                    Assert.Equal(3, metadata.NumberOfComponents);
                    Assert.Equal(200f, metadata.Resolution.Horizontal, 2);
                    Assert.Equal(100f, metadata.Resolution.Vertical, 2);
                }
            }
        }

        [Fact]
        public void RgbJp2WithPaletteBoxIsNotPaletted()
        {
            byte[] data;
            using (VintasoftImage image = MakeImage(Noise))
            using (MemoryStream stream = Encode(image, Jpeg2000CompressionType.Lossless, Jpeg2000FileFormat.Jp2File))
                data = stream.ToArray();
            // a palette box (2 entries, 3 columns of 8 bits) added at the start of the jp2h box,
            // which begins after the signature (12 bytes) and file type (20 bytes) boxes
            byte[] pclr = { 0, 0, 0, 20, 0x70, 0x63, 0x6C, 0x72, 0, 2, 3, 7, 7, 7, 1, 2, 3, 4, 5, 6 };
            MemoryStream file = new MemoryStream();
            // Bytes 0 to 39 are the signature box, the file type box and the 8-byte header of
            // jp2h, so the palette box becomes the first child of jp2h.
            file.Write(data, 0, 40);
            file.Write(pclr, 0, pclr.Length);
            file.Write(data, 40, data.Length - 40);
            byte[] withPalette = file.ToArray();
            // Byte 35 is the lowest byte of the 4-byte jp2h length at bytes 32 to 35. Adding 20
            // grows that length by the inserted box. This holds only while that byte plus 20 stays
            // under 256, because a byte add does not carry.
            withPalette[35] += (byte)pclr.Length;
            using (Jpeg2000File read = new Jpeg2000File(new MemoryStream(withPalette)))
            {
                // The codestream still holds three colour components, and the page must stay
                // 24-bit colour rather than paletted.
                Assert.False(read.Page.HasPalette);
                Assert.Equal(24, read.Page.BitsPerPixel);
            }
        }

        static VintasoftImage MakePalettedImage()
        {
            VintasoftImage image = new VintasoftImage(W, H, Vintasoft.Imaging.PixelFormat.Indexed8);
            int[] colors = new int[256];
            for (int i = 0; i < 256; i++)
                colors[i] = unchecked((int)0xFF000000) | (i << 16) | ((255 - i) << 8) | ((i * 3) & 0xFF);
            image.Palette.SetColors(colors);
            PixelManipulator pm = image.OpenPixelManipulator();
            pm.LockPixelsForSerialAccess(new Rectangle(0, 0, W, H), BitmapLockMode.Write, Vintasoft.Imaging.PixelFormat.Indexed8);
            for (int y = 0; y < H; y++)
            {
                for (int x = 0; x < W; x++)
                    pm.SerialBuffer[x] = (byte)(x * 9 + y * 5);
                // SerialBuffer holds one row, and it is filled before the row is written out.
                pm.WriteRowAndMoveToNext();
            }
            pm.UnlockPixels();
            image.ClosePixelManipulator(true);
            return image;
        }

        [Fact]
        public void ColouredPaletteGoesThroughTheJp2PaletteBoxLosslessOnly()
        {
            using (VintasoftImage image = MakePalettedImage())
            {
                using (MemoryStream stream = Encode(image, Jpeg2000CompressionType.Lossless, Jpeg2000FileFormat.Jp2File))
                using (Jpeg2000File file = new Jpeg2000File(stream))
                using (VintasoftImage decoded = file.Page.GetImage())
                {
                    Assert.True(file.Page.HasPalette);
                    // Pixel (1, 0) has index 1*9 + 0*5 = 9, which gives red 9, green 255 - 9 = 246
                    // and blue 27.
                    Assert.Equal((9 << 16) | (246 << 8) | 27, Pixels(decoded)[1]);
                    Assert.Equal(Pixels(image), Pixels(decoded));
                }
                Jpeg2000EncoderSettings lossy = new Jpeg2000EncoderSettings();
                lossy.CompressionType = Jpeg2000CompressionType.Lossy;
                // Lossy coding would alter index values, which map to unrelated colours. A
                // paletted image with lossy settings is therefore refused when the file is built.
                Assert.Throws<Jpeg2000EncoderException>(() => new Jpeg2000File(image, lossy));
            }
        }

        [Fact]
        public void CorruptBoxSizeGivesTheFileError()
        {
            byte[] data;
            using (VintasoftImage image = MakeImage(Noise))
            using (MemoryStream stream = Encode(image, Jpeg2000CompressionType.Lossless, Jpeg2000FileFormat.Jp2File))
                data = stream.ToArray();
            // The third box (jp2h) starts after the signature (12 bytes) and file type (20 bytes) boxes.
            data[32] = 0x7F;
            Assert.Throws<Jpeg2000FileException>(() => new Jpeg2000File(new MemoryStream(data)));
        }
    }
}
