using System;
using System.Drawing;
using System.IO;
using System.Text;

using Vintasoft.Imaging;
using Vintasoft.Imaging.Codecs.Decoders;
using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.Drawing;
using Vintasoft.Imaging.Pdf.Security;
using Vintasoft.Imaging.Pdf.Tree;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The jobs other parts run on the document core: 025's merge of two files, 020's outline
    /// tree, 010's page rendering through the document's settings and its image check (JPEG: 027's
    /// PNG chunk names are hidden texts, so images handed out as PNG files don't open yet).
    /// </summary>
    public class PdfDocumentPartsTests : IDisposable
    {
        readonly string _folder;

        public PdfDocumentPartsTests()
        {
            TestLicence.Use();
            // xUnit makes an instance for each test and disposes it afterwards, so each test has
            // its own folder, deleted with all its files.
            _folder = Path.Combine(Path.GetTempPath(), "pdfparts_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// Each file carries its name as title, so the merge test can tell whose information
        /// survives.
        /// </summary>
        string CreateFile(string name, params int[] widths)
        {
            string path = Path.Combine(_folder, name);
            using (PdfDocument document = new PdfDocument(PdfFormat.Pdf_14))
            {
                foreach (int width in widths)
                    document.Pages.Add(new PdfPage(document, new RectangleF(0, 0, width, 200)));
                document.DocumentInformation = new PdfDocumentInformation(document);
                document.DocumentInformation.Title = name;
                document.Save(path);
            }
            return path;
        }

        static PdfDocument Open(string text)
        {
            // ISO-8859-1 turns each character, including the \xff escapes, into one byte of the
            // same value.
            return new PdfDocument(new MemoryStream(Encoding.GetEncoding(28591).GetBytes(text)));
        }

        /// <summary>
        /// Two pages that take their MediaBox and Resources (one red 2 x 2 image) from the page tree
        /// node and share one content stream.
        /// </summary>
        const string SharedResourcesDocument = "%PDF-1.4\n1 0 obj<</Type/Catalog/Pages 2 0 R>>endobj\n" +
            "2 0 obj<</Type/Pages/Kids[3 0 R 4 0 R]/Count 2/MediaBox[0 0 100 50]/Resources<</XObject<</Im1 5 0 R>>>>>>endobj\n" +
            "3 0 obj<</Type/Page/Parent 2 0 R/Contents 6 0 R>>endobj\n4 0 obj<</Type/Page/Parent 2 0 R/Contents 6 0 R>>endobj\n" +
            "5 0 obj<</Type/XObject/Subtype/Image/Width 2/Height 2/ColorSpace/DeviceRGB/BitsPerComponent 8/Length 12>>stream\n" +
            "\xff\x00\x00\xff\x00\x00\xff\x00\x00\xff\x00\x00\nendstream endobj\n" +
            "6 0 obj<</Length 29>>stream\nq 100 0 0 50 0 0 cm /Im1 Do Q\nendstream endobj\ntrailer<</Root 1 0 R/Size 7>>\n%%EOF";

        [Fact]
        public void TwoFilesAreMergedIntoANewFile()
        {
            string first = CreateFile("first.pdf", 100, 110);
            string second = CreateFile("second.pdf", 300, 310, 320);
            byte[] firstBefore = File.ReadAllBytes(first);
            byte[] secondBefore = File.ReadAllBytes(second);
            string target = Path.Combine(_folder, "merged.pdf");
            using (FileStream source1 = new FileStream(first, FileMode.Open))
            using (PdfDocument document1 = new PdfDocument(source1))
            using (FileStream source2 = new FileStream(second, FileMode.Open))
            using (PdfDocument document2 = new PdfDocument(source2))
            {
                document1.Pages.AddRange(document2.Pages.ToArray());
                document1.DocumentInformation.Author = "Merger";
                // Save happens inside the using blocks, while both source streams are still open.
                document1.Save(target);
            }
            // The sources are only read: their bytes must be unchanged after the merge is saved
            // elsewhere.
            Assert.Equal(firstBefore, File.ReadAllBytes(first));
            Assert.Equal(secondBefore, File.ReadAllBytes(second));
            using (PdfDocument merged = new PdfDocument(target))
            {
                Assert.Equal(5, merged.Pages.Count);
                // Pages of the first file come first, then those of the second, each in their own
                // order.
                Assert.Equal(new float[] { 100, 110, 300, 310, 320 }, Array.ConvertAll(merged.Pages.ToArray(), page => page.Size.Width));
                Assert.Equal("Merger", merged.DocumentInformation.Author);
                // The title comes from the first document's information; the author is the one set
                // before saving.
                Assert.Equal("first.pdf", merged.DocumentInformation.Title);
            }
        }

        [Fact]
        public void PagesOfAnEncryptedSourceKeepInheritedAttributesAndShareTheirImage()
        {
            MemoryStream encrypted = new MemoryStream();
            using (PdfDocument source = Open(SharedResourcesDocument))
                source.Pack(encrypted, PdfFormat.Pdf_17, new EncryptionSystem(EncryptionAlgorithm.AES, 256, "", "owner", UserAccessPermissions.PrintDocument));
            MemoryStream merged = new MemoryStream();
            using (PdfDocument target = new PdfDocument(PdfFormat.Pdf_14))
            using (PdfDocument source = new PdfDocument(new MemoryStream(encrypted.ToArray())))
            {
                Assert.True(source.IsEncrypted);
                // Pages of an encrypted source go into an unencrypted target, which must save
                // without encryption.
                target.Pages.AddRange(source.Pages.ToArray());
                target.Save(merged);
            }
            using (PdfDocument document = new PdfDocument(new MemoryStream(merged.ToArray())))
            {
                Assert.False(document.IsEncrypted);
                Assert.Equal(2, document.Pages.Count);
                // The MediaBox, set only on the page tree node, must now belong to the second
                // page.
                Assert.Equal(100f, document.Pages[1].MediaBox.Width, 2);
                // Both pages draw the same image, which must be written once.
                Assert.Single(document.GetImages());
                using (VintasoftImage image = document.Pages[1].Render(new PdfRenderingSettings { Resolution = new Resolution(72, 72) }, null, null))
                using (Bitmap bitmap = image.GetAsBitmap())
                    Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(bitmap.Width / 2, bitmap.Height / 2).ToArgb());
            }
        }

        [Fact]
        public void OutlineIsReadAsATreeInOrder()
        {
            const string text = "%PDF-1.4\n1 0 obj<</Type/Catalog/Pages 2 0 R/Outlines 4 0 R>>endobj\n" +
                "2 0 obj<</Type/Pages/Kids[3 0 R]/Count 1>>endobj\n3 0 obj<</Type/Page/Parent 2 0 R/MediaBox[0 0 200 100]>>endobj\n" +
                "4 0 obj<</Type/Outlines/First 5 0 R/Last 6 0 R/Count 2>>endobj\n" +
                "5 0 obj<</Title(One)/Parent 4 0 R/Next 6 0 R/First 7 0 R/Last 7 0 R/Count 1/Dest[3 0 R/Fit]>>endobj\n" +
                "6 0 obj<</Title(Two)/Parent 4 0 R/Prev 5 0 R/Dest[3 0 R/Fit]>>endobj\n" +
                "7 0 obj<</Title(One.1)/Parent 5 0 R/Dest[3 0 R/Fit]>>endobj\ntrailer<</Root 1 0 R/Size 8>>\n%%EOF";
            using (PdfDocument document = Open(text))
            {
                // The order follows the First and Next entries of the outline items.
                Assert.Equal(new[] { "One", "Two" }, Array.ConvertAll(new[] { document.Bookmarks[0], document.Bookmarks[1] }, b => b.Title));
                Assert.Equal(2, document.Bookmarks.Count);
                Assert.Equal("One.1", document.Bookmarks[0].ChildBookmarks[0].Title);
                // Item Two has no First entry, so it has no children.
                Assert.Equal(0, document.Bookmarks[1].ChildBookmarks.Count);
            }
        }

        [Fact]
        public void PageIsRenderedAtTheResolutionOfTheDocumentSettings()
        {
            const string text = "%PDF-1.4\n1 0 obj<</Type/Catalog/Pages 2 0 R>>endobj\n2 0 obj<</Type/Pages/Kids[3 0 R]/Count 1>>endobj\n" +
                "3 0 obj<</Type/Page/Parent 2 0 R/MediaBox[0 0 144 72]/Contents 4 0 R>>endobj\n" +
                "4 0 obj<</Length 24>>stream\n0 0 1 rg 0 0 72 72 re f\nendstream endobj\ntrailer<</Root 1 0 R/Size 5>>\n%%EOF";
            using (PdfDocument document = Open(text))
            {
                RenderingSettings settings = document.RenderingSettings;
                // Render() without settings uses the document's. 144 points at 300 dpi is 600
                // pixels wide, and 72 points at 150 dpi is 150 high. The 72 point blue square
                // covers x 0 to 300 over the full height, so (10, 140) is blue and (590, 10)
                // white.
                settings.Resolution = new Resolution(300, 150);
                using (VintasoftImage image = document.Pages[0].Render())
                using (Bitmap bitmap = image.GetAsBitmap())
                {
                    Assert.Equal(600, image.Width);
                    Assert.Equal(150, image.Height);
                    Assert.Equal(Color.Blue.ToArgb(), bitmap.GetPixel(10, 140).ToArgb());
                    Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(590, 10).ToArgb());
                }
            }
        }

        [Fact]
        public void JpegImageOfTheDocumentOpensAsAnImageFile()
        {
            MemoryStream data = new MemoryStream();
            Bitmap red = new Bitmap(16, 8);
            red.SetResolution(72, 72);
            using (Graphics graphics = Graphics.FromImage(red))
                graphics.Clear(Color.Red);
            using (VintasoftImage source = new VintasoftImage(red, true))
            using (PdfDocument document = new PdfDocument())
            {
                PdfPage page = new PdfPage(document, new RectangleF(0, 0, 200, 100));
                document.Pages.Add(page);
                PdfImageResource resource = new PdfImageResource(document, source, PdfCompression.Jpeg);
                using (PdfGraphics pdfGraphics = page.GetGraphics())
                {
                    // The scale maps one unit to the page's 200 x 100 points before the image is
                    // drawn.
                    pdfGraphics.ScaleTransform(200, 100);
                    pdfGraphics.DrawImage(resource);
                }
                document.Save(data);
            }
            using (PdfDocument document = new PdfDocument(new MemoryStream(data.ToArray())))
            {
                PdfImageResource[] images = document.GetImages();
                Assert.Single(images);
                DecoderBase decoder = AvailableDecoders.CreateDecoder(images[0].GetAsStream());
                Assert.NotNull(decoder);
                using (VintasoftImage image = decoder.GetImage(0))
                using (Bitmap bitmap = image.GetAsBitmap())
                {
                    // The decoder gives the image at its own 16 pixels, not at the size it is
                    // drawn on the page.
                    Assert.Equal(16, image.Width);
                    Color color = bitmap.GetPixel(8, 4);
                    // JPEG is lossy, so the colour is checked within limits rather than exactly.
                    Assert.True(color.R > 240 && color.G < 16 && color.B < 16, color.ToString());
                }
            }
        }
    }
}
