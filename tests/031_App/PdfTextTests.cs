using System;
using System.Drawing;
using System.IO;

using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.Drawing;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Pdf.Tree.Fonts;
using Xunit;

namespace Tests
{
    public class PdfTextTests
    {
        public PdfTextTests()
        {
            TestLicence.Use();
        }

        /// <summary>
        /// A one-page PDF file (612 x 792 points) whose page shows the given content with the
        /// standard font Helvetica as /F1 (WinAnsiEncoding) and a form XObject /Fm1 with the given content.
        /// </summary>
        static byte[] CreateDocument(string content, string formContent)
        {
            // The references ("2 0 R" and so on) assume these objects get numbers from 1 in array
            // order. /Length counts chars, which equals bytes only for single-byte text. A null
            // form content gives an empty form stream of length 0.
            string[] objects = new string[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 612 792] /Resources << /Font << /F1 5 0 R >> /XObject << /Fm1 6 0 R >> >> /Contents 4 0 R >>",
                "<< /Length " + content.Length + " >>\nstream\n" + content + "\nendstream",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>",
                "<< /Type /XObject /Subtype /Form /BBox [0 0 612 792] /Matrix [1 0 0 1 0 -100] /Resources << /Font << /F1 5 0 R >> >> /Length " + (formContent ?? "").Length + " >>\nstream\n" + formContent + "\nendstream",
            };
            return PdfRenderTests.WritePdf(objects);
        }

        static string GetText(string content, string formContent)
        {
            using (PdfDocument document = new PdfDocument(new MemoryStream(CreateDocument(content, formContent))))
                return document.Pages[0].TextRegion.TextContent;
        }

        [Fact]
        public void TwoLinesDrawnOnAPageAreExtractedInOrderAfterSaving()
        {
            MemoryStream saved = new MemoryStream();
            // The page is empty. It still lists /Fm1, but nothing draws it.
            using (PdfDocument document = new PdfDocument(new MemoryStream(CreateDocument("", null))))
            {
                PdfPage page = document.Pages[0];
                PdfFont font = page.Resources.Fonts["F1"];
                using (PdfGraphics graphics = page.GetGraphics())
                    graphics.DrawString("Hello World\nSecond line", font, 12, new PdfBrush(Color.Black),
                        new RectangleF(72, 600, 400, 100), PdfContentAlignment.Top | PdfContentAlignment.Left, false);
                document.Save(saved);
            }

            // Extraction runs on the saved bytes, not on the edited document in memory.
            using (PdfDocument document = new PdfDocument(new MemoryStream(saved.ToArray())))
                Assert.Equal("Hello World" + Environment.NewLine + "Second line", document.Pages[0].TextRegion.TextContent);
        }

        [Fact]
        public void LinesFollowTheirBaselinesNotTheContentOrder()
        {
            // the lower line comes first and is written in two pieces; the upper line moves down by T*
            string text = GetText(
                "BT /F1 12 Tf 72 680 Td (Second) Tj ET " +
                "BT /F1 12 Tf 14 TL 72 714 Td T* (Hello) Tj ET " +
                "BT /F1 12 Tf 150 680 Td (line) Tj ET", null);

            // Td to 714, then T* with leading 14 puts "Hello" at 700, above the pieces at 680. So
            // it comes first, and the two pieces join into one line.
            Assert.Equal("Hello" + Environment.NewLine + "Second line", text);
        }

        [Fact]
        public void AWideTJOffsetBecomesAWordSpaceAndANarrowOneDoesNot()
        {
            // TJ offsets are thousandths of a text space unit. At 12 points, -20 moves 0.24 points
            // (no space) and -250 moves 3 points (a space).
            string text = GetText("BT /F1 12 Tf 72 700 Td [(Hel) -20 (lo) -250 (World)] TJ ET", null);

            Assert.Equal("Hello World", text);
        }

        [Fact]
        public void TextOfAFormXObjectIsPlacedThroughItsMatrix()
        {
            // the form moves its text 100 points down, below the line of the page itself
            string text = GetText("BT /F1 12 Tf 72 700 Td (Page) Tj ET /Fm1 Do", "BT /F1 12 Tf 72 750 Td (Form) Tj ET");

            // The form matrix shifts by -100, so "Form" drawn at 750 lands at 650, below "Page" at
            // 700.
            Assert.Equal("Page" + Environment.NewLine + "Form", text);
        }

        [Fact]
        public void TextInAFontMissingFromTheResourcesIsLeftOut()
        {
            // /F9 is absent from the resources. The second Tf switches to /F1, and Td 0 -20 puts
            // "Kept" at 680.
            string text = GetText("BT /F9 12 Tf 72 700 Td (Lost) Tj /F1 12 Tf 0 -20 Td (Kept) Tj ET", null);

            Assert.Equal("Kept", text);
        }
    }
}
