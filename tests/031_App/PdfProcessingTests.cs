using System;
using System.Drawing;
using System.IO;

using Vintasoft.Imaging;
using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Processing;
using Vintasoft.Imaging.Pdf.Tree;
using Xunit;

namespace Tests
{
    public class PdfProcessingTests
    {
        public PdfProcessingTests()
        {
            TestLicence.Use();
        }

        /// <summary>
        /// A photo-like color image: gradients with a little noise.
        /// </summary>
        static VintasoftImage MakePhoto(int width, int height)
        {
            VintasoftImage image = new VintasoftImage(width, height, PixelFormat.Bgr24);
            // The fixed seed makes the image, and with it the file sizes the tests compare, the
            // same on every run.
            Random random = new Random(1);
            PixelManipulator pm = image.GetPixelManipulator();
            pm.LockPixels(new Rectangle(0, 0, width, height), BitmapLockMode.ReadWrite);
            // The row buffer is sized by RowWidthInBytes, not width * 3, so that any row padding
            // fits.
            byte[] row = new byte[pm.RowWidthInBytes];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    // Each channel is at most 199 + 15 = 214, so the byte cast never wraps.
                    row[x * 3] = (byte)(x * 200 / width + random.Next(16));
                    row[x * 3 + 1] = (byte)(y * 200 / height + random.Next(16));
                    row[x * 3 + 2] = (byte)((x + y) * 100 / (width + height) + random.Next(16));
                }
                pm.WriteRowData(y, row);
            }
            // The pixels are unlocked before the manipulator is closed.
            pm.UnlockPixels();
            image.ClosePixelManipulator(true);
            return image;
        }

        /// <summary>
        /// A file of an image-only page (the image Flate-compressed unless told otherwise) and a page without content.
        /// </summary>
        static string CreateImageDocument(VintasoftImage image, PdfCompression compression = PdfCompression.Zip)
        {
            string filename = Path.GetTempFileName();
            using (PdfDocument document = new PdfDocument())
            {
                document.Pages.Add(new PdfPage(document, image, compression, new PdfCompressionSettings(), null));
                // The empty second page checks that the compressor keeps pages without images.
                document.Pages.Add(new PdfPage(document, new RectangleF(0, 0, 200, 100)));
                document.Save(filename);
            }
            return filename;
        }

        [Fact]
        public void DocumentWithLargeImageIsCompressedToSmallerFileThatOpens()
        {
            string input;
            using (VintasoftImage image = MakePhoto(1200, 900))
                input = CreateImageDocument(image);
            string output = Path.GetTempFileName();
            using (PdfDocument document = new PdfDocument(input))
            {
                PdfDocumentCompressorCommand compressor = new PdfDocumentCompressorCommand();
                compressor.ColorImagesCompression = PdfCompression.Jpeg;
                compressor.DocumentPackOutputFilename = output;
                compressor.Execute(document);
            }
            // The compressed file must be less than half the size of the input.
            Assert.True(new FileInfo(output).Length * 2 < new FileInfo(input).Length);
            using (PdfDocument document = new PdfDocument(output))
            {
                Assert.Equal(2, document.Pages.Count);
                PdfImageResource image = document.Pages[0].GetImages()[0];
                Assert.Equal(PdfCompression.Jpeg, image.Compression);
                using (VintasoftImage decoded = image.GetImage())
                    Assert.Equal(1200, decoded.Width);
            }
        }

        [Fact]
        public void ImageAboveMinimumResolutionIsResampledToTargetResolution()
        {
            string input;
            using (VintasoftImage image = MakePhoto(600, 400))
            {
                image.Resolution = new Resolution(300, 300);
                input = CreateImageDocument(image);
            }
            string output = Path.GetTempFileName();
            using (PdfDocument document = new PdfDocument(input))
            {
                PdfDocumentCompressorCommand compressor = new PdfDocumentCompressorCommand();
                compressor.ColorImagesCompression = PdfCompression.Zip;
                compressor.ColorImagesCompressionResolution = new Resolution(150, 150);
                // The 300 dpi image is above the 200 dpi minimum, so it is resampled to 150 dpi:
                // 600 x 400 becomes 300 x 200 at the same physical size.
                compressor.ColorImagesCompressionMinResolution = new Resolution(200, 200);
                compressor.DocumentPackOutputFilename = output;
                compressor.Execute(document);
            }
            using (PdfDocument document = new PdfDocument(output))
            {
                PdfImageResource image = document.Pages[0].GetImages()[0];
                Assert.Equal(300, image.Width);
                Assert.Equal(200, image.Height);
                Assert.Equal(150, document.Pages[0].DefaultResolution.Horizontal, 1);
            }
        }

        [Fact]
        public void ImageWhoseRecompressionIsNotSmallerKeepsItsData()
        {
            string input;
            using (VintasoftImage image = MakePhoto(300, 200))
                input = CreateImageDocument(image, PdfCompression.Jpeg);
            using (PdfDocument document = new PdfDocument(input))
            {
                PdfDocumentCompressorCommand compressor = new PdfDocumentCompressorCommand();
                // The input image is JPEG, and Zip recompression of this noisy image is not
                // smaller, so the JPEG data must stay.
                compressor.ColorImagesCompression = PdfCompression.Zip;
                // Without packing, the command only changes the open document, and the test checks
                // it there.
                compressor.PackDocument = false;
                compressor.Execute(document);
                Assert.Equal(PdfCompression.Jpeg, document.Pages[0].GetImages()[0].Compression);
            }
        }

        [Fact]
        public void PageIsRotatedByCommand()
        {
            byte[] data;
            using (PdfDocument document = new PdfDocument())
            {
                document.Pages.Add(new PdfPage(document, new RectangleF(0, 0, 200, 100)));
                new PdfPageRotateOrthogonally(270).Execute(document.Pages[0]);
                MemoryStream stream = new MemoryStream();
                document.Save(stream);
                data = stream.ToArray();
            }
            using (PdfDocument document = new PdfDocument(new MemoryStream(data)))
            {
                Assert.Equal(270, document.Pages[0].Rotate);
                // 270 + 180 = 450 is kept as 90
                new PdfPageRotateOrthogonally(180).Execute(document.Pages[0]);
                Assert.Equal(90, document.Pages[0].Rotate);
            }
        }

        [Fact]
        public void ImageOfAnImageFileIsRotatedByThePageCommand()
        {
            MemoryStream file = new MemoryStream();
            using (VintasoftImage source = MakePhoto(40, 20))
                source.Save(file, new Vintasoft.Imaging.Codecs.Encoders.JpegEncoder());
            file.Position = 0;
            using (VintasoftImage image = new VintasoftImage(file))
            {
                // A turn of 90 degrees swaps the sides: 40 x 20 becomes 20 x 40.
                new PdfPageRotateOrthogonally(90).Execute(image, new Vintasoft.Imaging.Processing.ProcessingState());
                Assert.Equal(20, image.Width);
                Assert.Equal(40, image.Height);
            }
        }

        [Fact]
        public void UnusedPageResourceIsRemovedAndUsedOneStays()
        {
            using (VintasoftImage image = MakePhoto(20, 10))
            using (PdfDocument document = new PdfDocument())
            {
                document.Pages.Add(new PdfPage(document, image, PdfCompression.Zip, new PdfCompressionSettings(), null));
                PdfDictionary xObjects = document.Pages[0].Resources.GetDictionary().GetDictionary("XObject");
                // This is the name the page constructor gave to the image that its content draws.
                string used = xObjects.Keys[0];
                // The new entry is in the resources but is never used by the page content.
                xObjects["Unused"] = new PdfImageResource(document, image, PdfCompression.Zip).IndirectReference;

                new PdfDocumentRemoveUnusedNamedResourcesCommand().Execute(document);

                // The same dictionary object is checked, so the command must change it in place
                // and leave only the used name.
                Assert.Equal(new string[] { used }, xObjects.Keys);
            }
        }
    }
}
