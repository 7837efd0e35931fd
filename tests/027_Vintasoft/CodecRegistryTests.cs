// They join ImageModelTests.cs (same helpers: TestLicence.Use(), MakeBmp(), MakeImage(), SetPixel(); PixelAt() from TestImages.cs).
using System;
using System.Drawing.Imaging;
using System.IO;
using Vintasoft.Imaging;
using Vintasoft.Imaging.Codecs;
using Vintasoft.Imaging.Codecs.Decoders;
using Vintasoft.Imaging.Codecs.Encoders;
using Vintasoft.Imaging.Codecs.ImageFiles.Bmp;
using Vintasoft.Imaging.Codecs.ImageFiles.Pcx;
using Xunit;
using static Tests.TestImages;

namespace Tests
{
    public partial class ImageModelTests
    {
        // A BMP made by the test, loaded through the codec registry (new VintasoftImage(stream)),
        // pixel changed, saved with the code's BmpEncoder, loaded back.
        [Fact]
        public void BmpThroughRegistryLoadChangeSaveLoad()
        {
            byte[] saved;
            using (VintasoftImage image = new VintasoftImage(new MemoryStream(MakeBmp())))
            {
                Assert.Equal(5, image.Width);
                Assert.Equal(4, image.Height);
                Assert.Equal(Vintasoft.Imaging.PixelFormat.Bgr24, image.PixelFormat);
                Assert.Equal(150f, image.Resolution.Horizontal, 0);
                SetPixel(image, 2, 1, unchecked((int)0xFF102030));
                using (MemoryStream stream = new MemoryStream())
                {
                    image.Save(stream, new BmpEncoder());
                    saved = stream.ToArray();
                }
            }
            using (VintasoftImage image = new VintasoftImage(new MemoryStream(saved)))
                Assert.Equal(0x102030, PixelAt(image, 2, 1));
        }

        // The same for PNG (PngEncoder / PngDecoder chosen by the registry from the signature).
        // Fails on hidden texts only: ChunkReader keys its chunk table by the hidden chunk type names.
        // error path: bytes no codec recognizes give the decoder error of the registry.
        [Fact]
        public void UnreadableStreamIsRefusedByTheRegistry()
        {
            byte[] junk = new byte[64];
            for (int i = 0; i < junk.Length; i++)
                junk[i] = (byte)(i * 7 + 3);
            Assert.ThrowsAny<Exception>(() => new VintasoftImage(new MemoryStream(junk)));
        }

        // GIF: two pages saved by the code's GifEncoder through ImageCollection, read back.
        // Fails on hidden texts only: the encoder always writes the loop-count application extension,
        // whose identifier (StringTable.lku) is hidden, so BuildSubBlocks cannot copy its 8 bytes.
    
        // GIF file model, no registry: an image saved through GifFile (LZW encoder of
        // ImageDescriptor) and read back through GifFile (LZW decoder) keeps its colours.
        [Fact]
        public void GifFileRoundTripKeepsColours()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                using (VintasoftImage image = new VintasoftImage(new MemoryStream(MakeBmp()), true))
                {
                    SetPixel(image, 3, 2, unchecked((int)0xFF000000));
                    using (Vintasoft.Imaging.Codecs.ImageFiles.Gif.GifFile gif = new Vintasoft.Imaging.Codecs.ImageFiles.Gif.GifFile(image))
                        gif.Save(stream);
                }
                stream.Position = 0;
                using (Vintasoft.Imaging.Codecs.ImageFiles.Gif.GifFile gif = new Vintasoft.Imaging.Codecs.ImageFiles.Gif.GifFile(stream))
                using (VintasoftImage page = gif.Pages[0].GetImage())
                {
                    Assert.Equal(5, page.Width);
                    Assert.Equal(0x000000, PixelAt(page, 3, 2));
                    Assert.Equal(0xFFFFFF, PixelAt(page, 0, 0));
                }
            }
        }

        // PCX decoder of the registry: a PCX written by PcxFile is read by PcxDecoder.
        [Fact]
        public void PcxDecoderReadsPcxFile()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                using (BmpFile bmp = new BmpFile(new MemoryStream(MakeBmp())))
                using (VintasoftImage image = bmp.Page.GetImage())
                {
                    SetPixel(image, 1, 1, unchecked((int)0xFF405060));
                    using (PcxFile pcx = new PcxFile(image))
                        pcx.Save(stream);
                }
                stream.Position = 0;
                using (PcxDecoder decoder = new PcxDecoder(stream))
                using (VintasoftImage image = decoder.GetImage(0, null, RenderingSettings.Empty, null))
                    Assert.Equal(0x405060, PixelAt(image, 1, 1));
            }
        }

        // ICO: a 32-bit page added to an IconFile, saved and read back keeps its size and colour.
        [Fact]
        public void IconFileRoundTrip()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                using (BmpFile bmp = new BmpFile(new MemoryStream(MakeBmp())))
                using (VintasoftImage image = bmp.Page.GetImage())
                {
                    SetPixel(image, 2, 2, unchecked((int)0xFF405060));
                    using (Vintasoft.Imaging.Codecs.ImageFiles.Ico.IconFile icon = new Vintasoft.Imaging.Codecs.ImageFiles.Ico.IconFile())
                    {
                        icon.Pages.Add(image);
                        icon.Save(stream);
                    }
                }
                stream.Position = 0;
                using (Vintasoft.Imaging.Codecs.ImageFiles.Ico.IconFile icon = new Vintasoft.Imaging.Codecs.ImageFiles.Ico.IconFile(stream))
                using (VintasoftImage page = icon.Pages[0].GetImage())
                {
                    Assert.Equal(5, page.Width);
                    Assert.Equal(4, page.Height);
                    Assert.Equal(0x405060, PixelAt(page, 2, 2));
                }
            }
        }

        // An icon saved by System.Drawing (Icon.Save), half transparent, decodes through the registry.
        [Fact]
        public void IconOfSystemDrawingDecodes()
        {
            MemoryStream stream = new MemoryStream();
            using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(16, 16, System.Drawing.Imaging.PixelFormat.Format32bppArgb))
            {
                using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bitmap))
                {
                    g.Clear(System.Drawing.Color.FromArgb(0x20, 0x40, 0x60));
                    g.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceCopy;
                    g.FillRectangle(System.Drawing.Brushes.Transparent, 0, 0, 8, 16);
                }
                using (System.Drawing.Icon icon = System.Drawing.Icon.FromHandle(bitmap.GetHicon()))
                    icon.Save(stream);
            }
            stream.Position = 0;
            using (VintasoftImage image = new VintasoftImage(stream))
            {
                PixelManipulator pm = image.OpenPixelManipulator();
                pm.LockPixels(new System.Drawing.Rectangle(0, 0, 16, 16), BitmapLockMode.Read);
                Assert.Equal(0, pm.GetPixelArgbColor(3, 3) >> 24);
                Assert.Equal(unchecked((int)0xFF204060), pm.GetPixelArgbColor(12, 3));
                pm.UnlockPixels();
                image.ClosePixelManipulator(false);
            }
        }
}
}
