using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Threading;

using Vintasoft.Imaging;
using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.Drawing;
using Vintasoft.Imaging.Pdf.Print;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Pdf.Tree.Fonts;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The printing test registers a codec, which the codec list does not allow while other tests
    /// read it: these tests run after the parallel ones.
    /// </summary>
    [CollectionDefinition("PdfDrawing", DisableParallelization = true)]
    public class PdfDrawingCollection
    {
    }

    [Collection("PdfDrawing")]
    public class PdfDrawingTests
    {
        public PdfDrawingTests()
        {
            TestLicence.Use();
        }

        /// <summary>
        /// A document of one 200 x 100 point page, drawn on by the action, saved.
        /// </summary>
        static byte[] Draw(Action<PdfDocument, PdfGraphics> draw)
        {
            using (PdfDocument document = new PdfDocument())
            {
                PdfPage page = new PdfPage(document, new RectangleF(0, 0, 200, 100));
                document.Pages.Add(page);
                using (PdfGraphics graphics = page.GetGraphics())
                    draw(document, graphics);
                MemoryStream stream = new MemoryStream();
                document.Save(stream);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// The colour of the rendered page (72 dpi) at a point of page space (y from the bottom).
        /// </summary>
        static Color At(Bitmap page, float x, float y)
        {
            // The page is 100 points high at 72 dpi, so y 25 is row 75; fractions are cut off.
            return page.GetPixel((int)x, (int)(100 - y));
        }

        [Fact]
        public void RectangleLineAndImageAreRenderedWhereTheyWereDrawn()
        {
            byte[] data;
            // A 24-bit lime image stored with Zip compression keeps its exact colour, so the pixel
            // must be exactly lime.
            using (Bitmap bitmap = new Bitmap(8, 8, System.Drawing.Imaging.PixelFormat.Format24bppRgb))
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                    g.Clear(Color.Lime);
                using (VintasoftImage image = new VintasoftImage(bitmap, false))
                {
                    data = Draw((document, graphics) =>
                    {
                        graphics.FillRectangle(new PdfBrush(Color.Red), new RectangleF(10, 10, 40, 30));
                        graphics.DrawLine(new PdfPen(Color.Blue, 6), new PointF(100, 80), new PointF(190, 80));
                        graphics.DrawImage(new PdfImageResource(document, image, PdfCompression.Zip), new RectangleF(120, 10, 40, 30));
                    });
                }
            }
            using (Bitmap page = PdfRenderTests.RenderFirstPage(data, 72))
            {
                // The rectangle spans x 10 to 50 and y 10 to 40, the 6 point line y 77 to 83, and
                // the image x 120 to 160 and y 10 to 40. (80, 50) and (150, 60) lie between them.
                Assert.Equal(Color.Red.ToArgb(), At(page, 30, 25).ToArgb());
                Assert.Equal(Color.Blue.ToArgb(), At(page, 150, 80).ToArgb());
                Assert.Equal(Color.Lime.ToArgb(), At(page, 140, 25).ToArgb());
                Assert.Equal(Color.White.ToArgb(), At(page, 80, 50).ToArgb());
                Assert.Equal(Color.White.ToArgb(), At(page, 150, 60).ToArgb());
            }
        }

        [Fact]
        public void ClosedLineEndingIsFilledWithThePenColour()
        {
            byte[] data = Draw((document, graphics) =>
            {
                PdfPen pen = new PdfPen(Color.Blue, 1);
                // a closed arrow head 30 points long and 40 wide at the end of the line
                pen.EndCap = new PdfLineCap(new PointF[] { new PointF(1, -0.5f), new PointF(0, 0), new PointF(1, 0.5f) }, true, new SizeF(30, 40));
                graphics.DrawLine(pen, new PointF(20, 50), new PointF(180, 50));
            });
            // The head runs from its tip at x 180 back 30 points to x 150 and widens to 20 points
            // each side. At x 160, 20 points from the tip, it reaches about 13 points off the
            // line, past 6, while the 1 point line stays within half a point of y 50.
            using (Bitmap page = PdfRenderTests.RenderFirstPage(data, 72))
            {
                // inside the head, 6 points off the line
                Assert.Equal(Color.Blue.ToArgb(), At(page, 160, 56).ToArgb());
                // the same distance off the line, before the head
                Assert.Equal(Color.White.ToArgb(), At(page, 100, 56).ToArgb());
            }
        }

        [Fact]
        public void TextDrawnInAFontOfThePageShowsItsGlyphsInTheRectangle()
        {
            // a page whose resources name the standard font Helvetica
            byte[] source = PdfRenderTests.WritePdf(new string[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] /Resources << /Font << /F1 << /Type /Font /Subtype /Type1 /BaseFont /Helvetica >> >> >> >>",
            });
            byte[] data;
            using (PdfDocument document = new PdfDocument(new MemoryStream(source)))
            {
                PdfPage page = document.Pages[0];
                PdfFont font = page.Resources.Fonts["F1"];
                using (PdfGraphics graphics = page.GetGraphics())
                {
                    // the right half of the page, text at the largest size that fits
                    RectangleF rect = new RectangleF(100, 0, 100, 100);
                    // MeasureFontSize gives the size for the right half, and nothing may reach the
                    // left half, x below 100.
                    float size = graphics.MeasureFontSize("HH", font, rect.Width, rect.Height);
                    graphics.DrawString("HH", font, size, new PdfBrush(Color.Black), rect, PdfContentAlignment.Left | PdfContentAlignment.Top, false);
                }
                MemoryStream stream = new MemoryStream();
                document.Save(stream);
                data = stream.ToArray();
            }
            using (Bitmap page = PdfRenderTests.RenderFirstPage(data, 72))
            {
                int[] darkPixels = new int[2];
                for (int y = 0; y < page.Height; y++)
                    for (int x = 0; x < page.Width; x++)
                        if (page.GetPixel(x, y).GetBrightness() < 0.5f)
                            darkPixels[x < 100 ? 0 : 1]++;
                Assert.Equal(0, darkPixels[0]);
                Assert.True(darkPixels[1] > 500);
            }
        }

        /// <summary>
        /// Prints, then waits for the PDF that the CUPS-PDF printer writes for the job (a new or newly
        /// written file in its "Out" folder, with the home folder of the user) and returns its bytes.
        /// Used by every printing test.
        /// </summary>
        internal static byte[] PrintAndReadOutput(Action print)
        {
            string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
            string folder = Path.Combine(home, "PDF");
            // The configuration file must exist, or ReadAllLines throws. An Out line overrides the
            // home PDF folder, with ${HOME} replaced.
            foreach (string line in File.ReadAllLines("/etc/cups/cups-pdf.conf"))
                if (line.StartsWith("Out "))
                    folder = line.Substring(4).Trim().Replace("${HOME}", home);
            // The ANONYMOUS spool folder is searched as well.
            string[] folders = new string[] { folder, "/var/spool/cups-pdf/ANONYMOUS" };
            Func<string[]> files = () => folders.Where(Directory.Exists).SelectMany(f => Directory.GetFiles(f, "*.pdf")).ToArray();
            // Write times taken before printing: a file counts as the job's output if it is new or
            // written since.
            var before = files().ToDictionary(file => file, File.GetLastWriteTimeUtc);
            print();
            string output = null;
            // Up to 120 checks half a second apart, about 60 seconds.
            for (int i = 0; i < 120 && output == null; i++)
            {
                output = files().FirstOrDefault(file => !before.ContainsKey(file) || File.GetLastWriteTimeUtc(file) > before[file]);
                if (output == null)
                    Thread.Sleep(500);
            }
            Assert.NotNull(output);
            // cups-pdf may still be writing the file
            long length = -1;
            // Waits until the length stays the same for a second; -1 makes the first check always
            // differ.
            while (length != new FileInfo(output).Length)
            {
                length = new FileInfo(output).Length;
                Thread.Sleep(1000);
            }
            return File.ReadAllBytes(output);
        }

        [Fact]
        public void OnePagePdfPrintedToTheDefaultPrinterGivesAPdfOfOnePage()
        {
            // The codec list is changed only when Pdf is missing from it.
            if (!Vintasoft.Imaging.Codecs.AvailableCodecs.IsCodecAvailable("Pdf"))
                Vintasoft.Imaging.Codecs.AvailableCodecs.AddCodec(new Vintasoft.Imaging.Codecs.Decoders.PdfCodec());
            // A unique name, so runs at the same time don't share the file.
            string path = Path.Combine(Path.GetTempPath(), "d20draw_print_" + Guid.NewGuid().ToString("N") + ".pdf");
            File.WriteAllBytes(path, Draw((document, graphics) =>
                graphics.FillRectangle(new PdfBrush(Color.Black), new RectangleF(20, 20, 160, 60))));
            try
            {
                byte[] output = PrintAndReadOutput(() =>
                {
                    using (ImageCollection images = new ImageCollection())
                    using (PdfPrintDocument printDocument = new PdfPrintDocument())
                    {
                        images.Add(path);
                        // StandardPrintController prints without a status dialog.
                        printDocument.PrintController = new StandardPrintController();
                        printDocument.PrintImage += (sender, e) =>
                        {
                            e.Image = images[0];
                            // One image and no more, so one printed page.
                            e.HasMoreImages = false;
                        };
                        printDocument.Print();
                        images.ClearAndDisposeItems();
                    }
                });
                using (PdfDocument printed = new PdfDocument(new MemoryStream(output)))
                    Assert.Equal(1, printed.Pages.Count);
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
