using System.Drawing;
using System.IO;
using System.Text;

using Vintasoft.Imaging;
using Vintasoft.Imaging.Codecs.Decoders;
using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.Drawing;
using Vintasoft.Imaging.Pdf.Tree;
using Xunit;

namespace Tests
{
    public class PdfRenderTests
    {
        public PdfRenderTests()
        {
            TestLicence.Use();
        }

        /// <summary>
        /// A one-page PDF file (200 x 100 points) written by hand: the page holds the given
        /// content, a form XObject /Fm1 (BBox 0 0 50 50) with the given content and an
        /// indexed colour space /CS0 (0 = black, 1 = green) and an axial shading /Sh1 (red at x 0 to
        /// blue at x 100) and an optional content group /Off that is off.
        /// </summary>
        static byte[] CreateDocument(string content, string formContent)
        {
            string[] objects = new string[]
            {
                "<< /Type /Catalog /Pages 2 0 R /OCProperties << /OCGs [7 0 R] /D << /OFF [7 0 R] >> >> >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] /Resources << /XObject << /Fm1 5 0 R >> /ColorSpace << /CS0 [/Indexed /DeviceRGB 1 <000000 00FF00>] >> /Shading << /Sh1 6 0 R >> /Properties << /Off 7 0 R >> >> /Contents 4 0 R >>",
                "<< /Length " + content.Length + " >>\nstream\n" + content + "\nendstream",
                "<< /Type /XObject /Subtype /Form /BBox [0 0 50 50] /Length " + (formContent ?? "").Length + " >>\nstream\n" + formContent + "\nendstream",
                "<< /ShadingType 2 /ColorSpace /DeviceRGB /Coords [0 0 100 0] /Function << /FunctionType 2 /Domain [0 1] /C0 [1 0 0] /C1 [0 0 1] /N 1 >> >>",
                "<< /Type /OCG /Name (Off) >>",
            };
            return WritePdf(objects);
        }

        /// <summary>
        /// A PDF file of the given objects (numbered from 1, object 1 the catalog), with its
        /// cross-reference table and trailer; the 031 test files share it.
        /// </summary>
        internal static byte[] WritePdf(string[] objects)
        {
            StringBuilder pdf = new StringBuilder("%PDF-1.4\n");
            int[] offsets = new int[objects.Length];
            for (int i = 0; i < objects.Length; i++)
            {
                offsets[i] = pdf.Length;
                pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
            }
            int xref = pdf.Length;
            pdf.Append("xref\n0 ").Append(objects.Length + 1).Append("\n0000000000 65535 f \n");
            foreach (int offset in offsets)
                pdf.Append(offset.ToString("D10")).Append(" 00000 n \n");
            pdf.Append("trailer\n<< /Size ").Append(objects.Length + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            return Encoding.ASCII.GetBytes(pdf.ToString());
        }

        internal static Bitmap RenderFirstPage(byte[] data, float dpi)
        {
            using (PdfDocument document = new PdfDocument(new MemoryStream(data)))
            {
                PdfRenderingSettings settings = new PdfRenderingSettings();
                settings.Resolution = new Resolution(dpi, dpi);
                using (VintasoftImage image = document.Pages[0].Render(settings, null, null))
                    return image.GetAsBitmap();
            }
        }

        static void AssertColor(Color expected, Color actual)
        {
            Assert.Equal(expected.ToArgb(), actual.ToArgb());
        }

        /// <summary>
        /// A document written by the library: one 200 x 100 point page that shows the image in
        /// the given rectangle (x, y, width, height in points).
        /// </summary>
        static byte[] CreateImageDocument(Bitmap bitmap, float x, float y, float width, float height)
        {
            using (VintasoftImage image = new VintasoftImage(bitmap, false))
            using (PdfDocument document = new PdfDocument())
            {
                PdfPage page = new PdfPage(document, new RectangleF(0, 0, 200, 100));
                document.Pages.Add(page);
                PdfImageResource resource = new PdfImageResource(document, image, PdfCompression.Zip);
                using (PdfGraphics graphics = page.GetGraphics())
                {
                    graphics.TranslateTransform(x, y);
                    graphics.ScaleTransform(width, height);
                    graphics.DrawImage(resource);
                }
                MemoryStream stream = new MemoryStream();
                document.Save(stream);
                return stream.ToArray();
            }
        }

        [Fact]
        public void ImageOfAPageIsFoundAtItsPlaceThroughPdfDecoder()
        {
            byte[] data;
            // 40 x 20 pixels: left half red, right half blue
            using (Bitmap bitmap = new Bitmap(40, 20, System.Drawing.Imaging.PixelFormat.Format24bppRgb))
            {
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    graphics.FillRectangle(Brushes.Red, 0, 0, 20, 20);
                    graphics.FillRectangle(Brushes.Blue, 20, 0, 20, 20);
                }
                // shown at x 100..180, y 50..90 (from the bottom) of the page
                data = CreateImageDocument(bitmap, 100, 50, 80, 40);
            }
            using (PdfDecoder decoder = new PdfDecoder(new MemoryStream(data)))
            {
                Assert.Equal(1, decoder.PageCount);
                using (VintasoftImage image = decoder.GetImage(0, new RenderingSettings(72, 72)))
                using (Bitmap bitmap = image.GetAsBitmap())
                {
                    Assert.Equal(200, bitmap.Width);
                    Assert.Equal(100, bitmap.Height);
                    // image rows 10..50 from the top
                    AssertColor(Color.Red, bitmap.GetPixel(120, 30));
                    AssertColor(Color.Blue, bitmap.GetPixel(160, 30));
                    AssertColor(Color.White, bitmap.GetPixel(50, 30));
                    AssertColor(Color.White, bitmap.GetPixel(120, 80));
                }
            }
        }

        [Fact]
        public void ImageOnlyPageReportsTheImageSizeAndDepth()
        {
            byte[] data;
            // a black 1-bit image over the whole page: the page is image-only
            using (Bitmap bitmap = new Bitmap(400, 200, System.Drawing.Imaging.PixelFormat.Format1bppIndexed))
                data = CreateImageDocument(bitmap, 0, 0, 200, 100);
            using (PdfDecoder decoder = new PdfDecoder(new MemoryStream(data)))
            {
                ImageInfo info = decoder.GetImageInfo(0);
                Assert.Equal(400, info.Width);
                Assert.Equal(200, info.Height);
                Assert.Equal(1, info.BitsPerPixel);
                using (VintasoftImage image = decoder.GetImage(0))
                using (Bitmap bitmap = image.GetAsBitmap())
                {
                    Assert.Equal(400, bitmap.Width);
                    AssertColor(Color.Black, bitmap.GetPixel(200, 100));
                }
            }
        }

        [Fact]
        public void PathsFormsAndClippingAreDrawnInPageSpace()
        {
            // red 20x20 square at (10,10) from the bottom; a form with a clipped blue fill moved to (100,0)
            byte[] data = CreateDocument(
                "1 0 0 rg 10 10 20 20 re f q 1 0 0 1 100 0 cm /Fm1 Do Q",
                "0 0 1 rg 0 0 100 100 re f");
            using (Bitmap bitmap = RenderFirstPage(data, 144))
            {
                Assert.Equal(400, bitmap.Width);
                Assert.Equal(200, bitmap.Height);
                // page y 20 -> image row (100 - 20) * 2 = 160
                AssertColor(Color.Red, bitmap.GetPixel(40, 160));
                AssertColor(Color.White, bitmap.GetPixel(40, 100));
                // inside the form's BBox (50 x 50 at x 100)
                AssertColor(Color.Blue, bitmap.GetPixel(250, 150));
                // outside the BBox: the clip keeps the fill out
                AssertColor(Color.White, bitmap.GetPixel(250, 40));
                AssertColor(Color.White, bitmap.GetPixel(320, 150));
            }
        }

        [Fact]
        public void EvenOddFillLeavesTheInnerSquareEmpty()
        {
            string squares = "0 0 100 100 re 25 25 50 50 re ";
            byte[] evenOdd = CreateDocument("0 g " + squares + "f*", null);
            byte[] nonZero = CreateDocument("0 g " + squares + "f", null);
            using (Bitmap bitmap = RenderFirstPage(evenOdd, 72))
            {
                AssertColor(Color.Black, bitmap.GetPixel(10, 90));
                AssertColor(Color.White, bitmap.GetPixel(50, 50));
            }
            using (Bitmap bitmap = RenderFirstPage(nonZero, 72))
                AssertColor(Color.Black, bitmap.GetPixel(50, 50));
        }

        [Fact]
        public void CmykAndIndexedColoursAreConverted()
        {
            byte[] data = CreateDocument(
                "0 1 1 0 k 0 0 50 100 re f /CS0 cs 1 sc 50 0 50 100 re f", null);
            using (Bitmap bitmap = RenderFirstPage(data, 72))
            {
                AssertColor(Color.Red, bitmap.GetPixel(25, 50));
                AssertColor(Color.Lime, bitmap.GetPixel(75, 50));
            }
        }
    
        [Fact]
        public void AxialShadingFillsTheClipFromStartToEndColour()
        {
            byte[] data = CreateDocument("q 0 0 100 100 re W n /Sh1 sh Q", null);
            using (Bitmap bitmap = RenderFirstPage(data, 72))
            {
                Color start = bitmap.GetPixel(1, 50);
                Color middle = bitmap.GetPixel(50, 50);
                Color end = bitmap.GetPixel(98, 50);
                Assert.True(start.R > 240 && start.B < 15);
                Assert.InRange(middle.R, 110, 145);
                Assert.InRange(middle.B, 110, 145);
                Assert.True(end.B > 240 && end.R < 15);
                // outside the clip nothing is painted
                AssertColor(Color.White, bitmap.GetPixel(150, 50));
            }
        }
    
        [Fact]
        public void ContentOfAnOptionalContentGroupThatIsOffIsNotDrawn()
        {
            byte[] data = CreateDocument("/OC /Off BDC 1 0 0 rg 0 0 100 100 re f EMC 0 0 1 rg 100 0 100 100 re f", null);
            using (Bitmap bitmap = RenderFirstPage(data, 72))
            {
                AssertColor(Color.White, bitmap.GetPixel(50, 50));
                AssertColor(Color.Blue, bitmap.GetPixel(150, 50));
            }
        }
    
        [Fact]
        public void InlineImageWithAbbreviatedKeysIsDrawn()
        {
            // 2 x 1 RGB samples (red, green) in ASCIIHex, drawn over x 0..100, y 0..50
            byte[] data = CreateDocument("q 100 0 0 50 0 0 cm BI /W 2 /H 1 /BPC 8 /CS /RGB /F /AHx ID FF000000FF00> EI Q 0 0 1 rg 150 0 50 50 re f", null);
            using (Bitmap bitmap = RenderFirstPage(data, 72))
            {
                AssertColor(Color.Red, bitmap.GetPixel(20, 75));
                AssertColor(Color.Lime, bitmap.GetPixel(80, 75));
                AssertColor(Color.White, bitmap.GetPixel(50, 25));
                // the operators after EI are read again
                AssertColor(Color.Blue, bitmap.GetPixel(175, 75));
            }
        }
    }
}
