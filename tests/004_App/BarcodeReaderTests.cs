using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using Vintasoft.Barcode;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Test images: a QR code (made with ZXing.Net's writer) and a Code 39 code drawn bar by bar,
    /// on one white page; and a one-page PDF that holds such an image as an image XObject.
    /// </summary>
    public static class BarcodeImages
    {
        public const string QrValue = "HELLO-QR";
        public const string Code39Value = "12345";
        public static readonly Rectangle QrBox = new Rectangle(20, 20, 160, 160);
        /// <summary>
        /// Only X, Y and Height of this box are used; the drawn width is "*12345*" = 7 characters ×
        /// 48 = 336 px, so the code ends at x 576 on the 640-px page.
        /// </summary>
        public static readonly Rectangle Code39Box = new Rectangle(240, 60, 0, 100);

        // Code 39 element widths (bar, space, bar ...): n = narrow, w = wide.
        static readonly string[] Code39 = { "nwnnwnwnn", "wnnwnnnnw", "nnwwnnnnw", "wnwwnnnnn", "nnnwwnnnw", "wnnwwnnnn" };

        public static Bitmap Page()
        {
            var page = new Bitmap(640, 240);
            using (var g = Graphics.FromImage(page))
            {
                g.Clear(Color.White);
                // With Margin 0 the QR code fills QrBox exactly, which the region assertion
                // depends on.
                var writer = new ZXing.BarcodeWriter { Format = ZXing.BarcodeFormat.QR_CODE, Options = new ZXing.Common.EncodingOptions { Width = QrBox.Width, Height = QrBox.Height, Margin = 0 } };
                using (var qr = writer.Write(QrValue))
                    g.DrawImage(qr, QrBox.Location);
                int x = Code39Box.X;
                foreach (char c in "*" + Code39Value + "*")
                {
                    // Index 0 is the start/stop pattern and digits 1–5 use their own index, so
                    // Code39Value may only hold the digits 1 to 5.
                    string pattern = Code39[c == '*' ? 0 : c - '0'];
                    for (int i = 0; i < 9; i++)
                    {
                        // Every pattern has 3 wide and 6 narrow elements, so one character is 3×9
                        // + 6×3 = 45 px wide.
                        int w = pattern[i] == 'w' ? 9 : 3;
                        // Even elements are bars; odd ones are spaces and are left white.
                        if (i % 2 == 0)
                            g.FillRectangle(Brushes.Black, x, Code39Box.Y, w, Code39Box.Height);
                        x += w;
                    }
                    // Narrow gap between characters, making each character 48 px.
                    x += 3;
                }
            }
            return page;
        }

        public static string SavePng(string dir)
        {
            string path = Path.Combine(dir, "page.png");
            using (var page = Page())
                page.Save(path, System.Drawing.Imaging.ImageFormat.Png);
            return path;
        }

        /// <summary>
        /// A one-page PDF whose page draws one uncompressed RGB image XObject.
        /// </summary>
        public static string SavePdf(string dir)
        {
            byte[] rgb;
            int width, height;
            using (var page = Page())
            {
                width = page.Width;
                height = page.Height;
                // Three bytes per pixel in R, G, B order, top row first: 640 × 240 × 3 = 460800
                // bytes.
                rgb = new byte[width * height * 3];
                for (int y = 0; y < height; y++)
                    for (int x = 0; x < width; x++)
                    {
                        Color c = page.GetPixel(x, y);
                        int i = (y * width + x) * 3;
                        rgb[i] = c.R; rgb[i + 1] = c.G; rgb[i + 2] = c.B;
                    }
            }
            // cm scales the image's unit square to width × height, so one pixel covers one point
            // of the MediaBox.
            string content = "q " + width + " 0 0 " + height + " 0 0 cm /Im0 Do Q";
            // Entry n is object n + 1, so the references 2 0 R, 4 0 R and 5 0 R depend on this
            // order. The null entry is object 4, the image, whose binary stream is written
            // separately.
            var objects = new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 " + width + " " + height + "] /Resources << /XObject << /Im0 4 0 R >> >> /Contents 5 0 R >>",
                null,
                "<< /Length " + content.Length + " >>\nstream\n" + content + "\nendstream",
            };
            var pdf = new MemoryStream();
            var offsets = new long[objects.Length];
            Write(pdf, "%PDF-1.4\n");
            for (int n = 0; n < objects.Length; n++)
            {
                // The xref table needs the byte offset where "N 0 obj" starts, so the offset is
                // taken before that header is written.
                offsets[n] = pdf.Position;
                Write(pdf, (n + 1) + " 0 obj\n");
                if (objects[n] == null)
                {
                    // /Length is the raw byte count because the stream carries no /Filter.
                    Write(pdf, "<< /Type /XObject /Subtype /Image /Width " + width + " /Height " + height + " /ColorSpace /DeviceRGB /BitsPerComponent 8 /Length " + rgb.Length + " >>\nstream\n");
                    pdf.Write(rgb, 0, rgb.Length);
                    Write(pdf, "\nendstream");
                }
                else
                    Write(pdf, objects[n]);
                Write(pdf, "\nendobj\n");
            }
            long xref = pdf.Position;
            // The count includes the free object 0. Each entry is exactly 20 bytes: a 10-digit
            // offset, a 5-digit generation, the type letter, and a space before the newline.
            Write(pdf, "xref\n0 " + (objects.Length + 1) + "\n0000000000 65535 f \n");
            foreach (long offset in offsets)
                Write(pdf, offset.ToString("D10") + " 00000 n \n");
            Write(pdf, "trailer\n<< /Size " + (objects.Length + 1) + " /Root 1 0 R >>\nstartxref\n" + xref + "\n%%EOF\n");
            string path = Path.Combine(dir, "page.pdf");
            File.WriteAllBytes(path, pdf.ToArray());
            return path;
        }

        static void Write(Stream s, string text)
        {
            // ASCII writes one byte per character, so /Length content.Length and the recorded
            // offsets are true byte counts.
            byte[] bytes = Encoding.ASCII.GetBytes(text);
            s.Write(bytes, 0, bytes.Length);
        }
    }

    public class BarcodeReaderTests
    {
        [Fact]
        public void ReadsQrAndCode39WithTheirRegions()
        {
            using (var page = BarcodeImages.Page())
            using (var reader = new BarcodeReader())
            {
                reader.Settings.ScanBarcodeTypes = BarcodeType.QR | BarcodeType.Code39;
                reader.Settings.ExpectedBarcodes = 2;
                IBarcodeInfo[] found = reader.ReadBarcodes(page);

                Assert.Equal(2, found.Length);
                IBarcodeInfo qr = found.Single(b => b.BarcodeType == BarcodeType.QR);
                IBarcodeInfo code39 = found.Single(b => b.BarcodeType == BarcodeType.Code39);
                Assert.Equal(BarcodeImages.QrValue, qr.Value);
                Assert.Equal(BarcodeImages.Code39Value, code39.Value);
                Assert.True(BarcodeImages.QrBox.Contains(qr.Region.Rectangle), qr.Region.Rectangle.ToString());
                // The box has no width to test against, so the start X is allowed a small margin
                // either side of the first bar.
                Assert.InRange(code39.Region.Rectangle.X, BarcodeImages.Code39Box.X - 2, BarcodeImages.Code39Box.X + 30);
                Assert.InRange(code39.Region.Rectangle.Y, BarcodeImages.Code39Box.Top, BarcodeImages.Code39Box.Bottom);
            }
        }

        [Fact]
        public void FindsOnlyTheSearchedTypesAndStopsAtTheExpectedCount()
        {
            using (var page = BarcodeImages.Page())
            using (var reader = new BarcodeReader())
            {
                reader.Settings.ScanBarcodeTypes = BarcodeType.QR;
                // Only one QR is on the page, so asking for 2 still returns just the QR, and the
                // Code 39 code is never reported.
                reader.Settings.ExpectedBarcodes = 2;
                Assert.Equal(new[] { BarcodeType.QR }, reader.ReadBarcodes(page).Select(b => b.BarcodeType).ToArray());

                reader.Settings.ScanBarcodeTypes = BarcodeType.QR | BarcodeType.Code39;
                // Both types are searched, but reading stops once one barcode is found.
                reader.Settings.ExpectedBarcodes = 1;
                Assert.Single(reader.ReadBarcodes(page));
            }
        }

        // 001's BceReader on a page with a QR and a Code 39 code.
        [Fact]
        public void BceReaderFindsOnlyTheRequestedTypes()
        {
            // A new directory per run keeps the written page.png apart from other runs.
            string png = BarcodeImages.SavePng(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "bcelib-" + System.Guid.NewGuid().ToString("N"))).FullName);
            Assert.Equal(new[] { "QR" }, BceLib.BceReader.ReadBcFromDocument(new BceLib.ReadSettings { DocumentPath = png, SearchBcTypes = { "QR" }, ExpectedBarcodes = 2 }).Select(b => b.Type));
            Assert.Empty(BceLib.BceReader.ReadBcFromDocument(new BceLib.ReadSettings { DocumentPath = png, SearchBcTypes = { "Code128" }, ExpectedBarcodes = 2 }));
        }
    }
}
