using System.Drawing;
using System.IO;
using System.Text;

using Vintasoft.Imaging;
using Vintasoft.Imaging.Codecs.Encoders;
using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.Processing;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Processing;
using Vintasoft.Imaging.Utils;
using Xunit;

namespace Tests
{
    public class PdfEncoderTests
    {
        /// <summary>
        /// An image with a dark rectangle at the top left on white: 24-bit red/white, 8-bit gray,
        /// 1-bit black/white or 8-bit indexed.
        /// </summary>
        static VintasoftImage MakeImage(PixelFormat pixelFormat, int width, int height)
        {
            TestLicence.Use();
            VintasoftImage image = new VintasoftImage(width, height, pixelFormat);
            if (pixelFormat == PixelFormat.Indexed8)
            {
                int[] colors = new int[256];
                colors[0] = Color.Red.ToArgb();
                colors[1] = Color.White.ToArgb();
                image.Palette.SetColors(colors);
            }
            PixelManipulator pm = image.GetPixelManipulator();
            pm.LockPixels(new Rectangle(0, 0, width, height), BitmapLockMode.ReadWrite);
            for (int y = 0; y < height; y++)
            {
                byte[] row = new byte[pm.RowWidthInBytes];
                for (int x = 0; x < width; x++)
                {
                    bool dark = x < width / 2 && y < height / 2;
                    switch (pixelFormat)
                    {
                        case PixelFormat.BlackWhite:
                            if (!dark)
                                row[x >> 3] |= (byte)(0x80 >> (x & 7));
                            break;
                        case PixelFormat.Gray8:
                            row[x] = dark ? (byte)0 : (byte)255;
                            break;
                        case PixelFormat.Indexed8:
                            row[x] = dark ? (byte)0 : (byte)1;
                            break;
                        default:
                            row[x * 3] = dark ? (byte)0 : (byte)255;
                            row[x * 3 + 1] = dark ? (byte)0 : (byte)255;
                            row[x * 3 + 2] = 255;
                            break;
                    }
                }
                pm.WriteRowData(y, row);
            }
            pm.UnlockPixels();
            image.ClosePixelManipulator(true);
            return image;
        }

        /// <summary>
        /// Returns the image as read from JPEG data of the specified resolution. (The encoder
        /// tells images decoded from PDF by the decoder name; for images without a file source and
        /// for PdfDecoder the name is a hidden text, so the images here come from JPEG data.)
        /// </summary>
        static VintasoftImage LoadFromJpeg(int width, int height, float dpi)
        {
            using (VintasoftImage image = MakeImage(PixelFormat.Bgr24, width, height))
            {
                image.Resolution = new Resolution(dpi, dpi);
                MemoryStream stream = new MemoryStream();
                image.Save(stream, new JpegEncoder());
                stream.Position = 0;
                return new VintasoftImage(stream);
            }
        }

        static void Encode(Stream stream, bool createNewFile, params VintasoftImage[] images)
        {
            ImageCollection collection = new ImageCollection();
            foreach (VintasoftImage image in images)
                collection.Add(image);
            using (PdfEncoder encoder = new PdfEncoder(createNewFile))
                encoder.SaveImages(collection, stream, (IProgressController)null);
            collection.Clear();
        }

        [Fact]
        public void TwoImagesAreSavedAsTwoPagePdf()
        {
            using (VintasoftImage first = LoadFromJpeg(200, 100, 100))
            using (VintasoftImage second = LoadFromJpeg(300, 300, 150))
            {
                MemoryStream stream = new MemoryStream();
                Encode(stream, true, first, second);
                using (PdfDocument document = new PdfDocument(new MemoryStream(stream.ToArray())))
                {
                    Assert.Equal(2, document.Pages.Count);
                    Assert.Equal(144f, document.Pages[0].Size.Width, 1);
                    Assert.Equal(72f, document.Pages[0].Size.Height, 1);
                    Assert.Equal(144f, document.Pages[1].Size.Width, 1);
                    Assert.Equal(144f, document.Pages[1].Size.Height, 1);
                    Assert.Equal(300, document.Pages[1].GetImages()[0].Width);
                }
            }
        }

        [Fact]
        public void ImageIsAppendedToExistingPdf()
        {
            using (VintasoftImage first = LoadFromJpeg(200, 100, 100))
            using (VintasoftImage second = LoadFromJpeg(300, 300, 150))
            {
                MemoryStream stream = new MemoryStream();
                Encode(stream, true, first);
                Encode(stream, false, second);
                using (PdfDocument document = new PdfDocument(new MemoryStream(stream.ToArray())))
                {
                    Assert.Equal(2, document.Pages.Count);
                    Assert.Equal(144f, document.Pages[1].Size.Height, 1);
                }
            }
        }

        [Fact]
        public void StreamWithoutPdfIsRefusedWhenAppending()
        {
            using (VintasoftImage image = LoadFromJpeg(20, 10, 72))
            {
                MemoryStream stream = new MemoryStream(Encoding.ASCII.GetBytes("no PDF here"));
                Assert.Throws<PdfEncoderException>(() => Encode(stream, false, image));
            }
        }

        [Fact]
        public void VectorPageIsConvertedToImageOnlyPage()
        {
            TestLicence.Use();
            // a 100 x 50 page with a red square at its lower left, in PDF content operators
            string content = "1 0 0 rg 0 0 50 50 re f";
            string[] objects = {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 100 50] /Resources << >> /Contents 4 0 R >>",
                "<< /Length " + content.Length + " >>\nstream\n" + content + "\nendstream" };
            byte[] data = PdfRenderTests.WritePdf(objects);
            MemoryStream output = new MemoryStream();
            using (PdfDocument document = new PdfDocument(new MemoryStream(data)))
            {
                PdfConvertToImageOnlyCommand command = new PdfConvertToImageOnlyCommand();
                command.RenderingSettings.Resolution = new Resolution(72, 72);
                command.Compression = PdfCompression.Zip;
                command.OutputStream = output;
                command.Execute(document, new ProcessingState());
            }
            using (PdfDocument document = new PdfDocument(new MemoryStream(output.ToArray())))
            {
                Assert.Equal(1, document.Pages.Count);
                PdfImageResource[] images = document.Pages[0].GetImages();
                Assert.Single(images);
                using (VintasoftImage image = images[0].GetImage())
                {
                    Assert.Equal(100, image.Width);
                    Assert.Equal(Color.Red.ToArgb(), GetColor(image, 10, 40).ToArgb());
                    Assert.Equal(Color.White.ToArgb(), GetColor(image, 80, 10).ToArgb());
                }
            }
        }

        static Color GetColor(VintasoftImage image, int x, int y)
        {
            using (Bitmap bitmap = image.GetAsBitmap())
                return bitmap.GetPixel(x, y);
        }

        /// <summary>
        /// Saves a one-page document holding the image with the compression, opens it again and
        /// decodes the page image.
        /// </summary>
        static VintasoftImage SaveAndDecode(VintasoftImage image, PdfCompression compression)
        {
            MemoryStream stream = new MemoryStream();
            using (PdfDocument document = new PdfDocument())
            {
                PdfPage page = new PdfPage(document, ImageSize.FromPixels(image.Width, image.Height, image.Resolution));
                document.Pages.Add(page);
                PdfImageResource resource = new PdfImageResource(document, image, compression, new PdfCompressionSettings(), null);
                using (Vintasoft.Imaging.Pdf.Drawing.PdfGraphics graphics = page.GetGraphics())
                {
                    graphics.ScaleTransform(page.Size.Width, page.Size.Height);
                    graphics.DrawImage(resource);
                }
                document.Save(stream);
            }
            using (PdfDocument document = new PdfDocument(new MemoryStream(stream.ToArray())))
            {
                PdfImageResource[] images = document.Pages[0].GetImages();
                Assert.Single(images);
                Assert.Equal(compression, images[0].Compression);
                return images[0].GetImage();
            }
        }

        [Theory]
        [InlineData(PixelFormat.Bgr24, PdfCompression.Zip)]
        [InlineData(PixelFormat.Indexed8, PdfCompression.Lzw)]
        [InlineData(PixelFormat.Gray8, PdfCompression.None)]
        [InlineData(PixelFormat.BlackWhite, PdfCompression.CcittFax)]
        [InlineData(PixelFormat.BlackWhite, PdfCompression.Jbig2)]
        public void LosslessImageComesBackPixelExact(PixelFormat pixelFormat, PdfCompression compression)
        {
            using (VintasoftImage image = MakeImage(pixelFormat, 203, 61))
            using (VintasoftImage decoded = SaveAndDecode(image, compression))
            {
                Assert.Equal(203, decoded.Width);
                Assert.Equal(61, decoded.Height);
                using (Bitmap expected = image.GetAsBitmap())
                using (Bitmap actual = decoded.GetAsBitmap())
                {
                    for (int y = 0; y < 61; y += 3)
                        for (int x = 0; x < 203; x++)
                            Assert.Equal(expected.GetPixel(x, y).ToArgb(), actual.GetPixel(x, y).ToArgb());
                }
            }
        }

        [Theory]
        [InlineData(PdfCompression.Jpeg)]
        [InlineData(PdfCompression.Jpeg2000)]
        public void LossyImageComesBackWithItsColors(PdfCompression compression)
        {
            using (VintasoftImage image = MakeImage(PixelFormat.Bgr24, 64, 48))
            using (VintasoftImage decoded = SaveAndDecode(image, compression))
            {
                Assert.Equal(64, decoded.Width);
                Assert.Equal(48, decoded.Height);
                Color dark = GetColor(decoded, 8, 8);
                Color light = GetColor(decoded, 56, 40);
                Assert.True(dark.R > 200 && dark.G < 60 && dark.B < 60, dark.ToString());
                Assert.True(light.R > 200 && light.G > 200 && light.B > 200, light.ToString());
            }
        }

        /// <summary>
        /// A progress controller whose user cancels at the first step of a stage.
        /// </summary>
        class CancelAtFirstStep : IProgressController
        {
            public bool IsCanceled { get; private set; }
            public void Start(int count) { }
            public bool NextStage(object source, double weight, bool canCancel) { return !IsCanceled; }
            public bool NextStage(object source, bool canCancel) { return !IsCanceled; }
            public void StartSteps(int count) { }
            public bool NextStep(object source, bool canCancel) { IsCanceled = canCancel; return !canCancel; }
            public void FinishSteps(object source) { }
            public void Finish(object source) { }
        }

        [Fact]
        public void CancelWhileEncodingTilesStopsTheSaveWithoutError()
        {
            using (VintasoftImage image = LoadFromJpeg(40, 40, 72))
            {
                ImageCollection collection = new ImageCollection();
                collection.Add(image);
                using (PdfEncoder encoder = new PdfEncoder(true))
                {
                    encoder.Settings.ImageTileWidth = 20;
                    encoder.Settings.ImageTileHeight = 20;
                    encoder.SaveImages(collection, new MemoryStream(), new CancelAtFirstStep());
                }
                collection.Clear();
            }
        }

        [Fact]
        public void AutoCompressionUsesCcittForBlackWhiteAndZipForColor()
        {
            TestLicence.Use();
            using (PdfDocument document = new PdfDocument())
            using (VintasoftImage blackWhite = MakeImage(PixelFormat.BlackWhite, 16, 16))
            using (VintasoftImage color = MakeImage(PixelFormat.Bgr24, 16, 16))
            {
                Assert.Equal(PdfCompression.CcittFax, new PdfImageResource(document, blackWhite, PdfCompression.Auto).Compression);
                Assert.Equal(PdfCompression.Zip, new PdfImageResource(document, color, PdfCompression.Auto).Compression);
            }
        }
    }
}
