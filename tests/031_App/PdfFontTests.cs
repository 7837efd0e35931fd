using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;

using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.Content.TextExtraction;
using Vintasoft.Imaging.Pdf.Drawing;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Pdf.Tree.Fonts;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test builds a PDF, either from object strings or through the font manager, and checks
    /// the font by reading it back, extracting its text or counting dark pixels of a rendering.
    /// </summary>
    public class PdfFontTests
    {
        /// <summary>
        /// A TrueType font file that CI has (apt package fonts-dejavu-core).
        /// </summary>
        const string TrueTypeFontFile = "/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf";

        public PdfFontTests()
        {
            // xUnit makes a new instance for every test, so the licence is applied before each
            // one.
            TestLicence.Use();
        }

        /// <summary>
        /// A one-page PDF file (300 x 100 points) that shows the content with the font dictionary as /F1.
        /// </summary>
        static byte[] CreateDocument(string font, string content, params string[] moreObjects)
        {
            // Object numbers are the array index plus one, as the references show: the font is 5 0
            // R, so moreObjects become objects 6, 7, 8 and are referred to by those numbers.
            string[] objects = new string[5 + moreObjects.Length];
            objects[0] = "<< /Type /Catalog /Pages 2 0 R >>";
            objects[1] = "<< /Type /Pages /Kids [3 0 R] /Count 1 >>";
            objects[2] = "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 300 100] /Resources << /Font << /F1 5 0 R >> >> /Contents 4 0 R >>";
            // /Length is the character count of the content, so it is the stream's byte length
            // only while the content stays ASCII.
            objects[3] = "<< /Length " + content.Length + " >>\nstream\n" + content + "\nendstream";
            objects[4] = font;
            moreObjects.CopyTo(objects, 5);
            return PdfRenderTests.WritePdf(objects);
        }

        static string GetText(byte[] data)
        {
            using (PdfDocument document = new PdfDocument(new MemoryStream(data)))
                return document.Pages[0].TextRegion.TextContent;
        }

        /// <summary>
        /// The returned font belongs to savedDocument, so the caller must keep that document open
        /// while it uses the font and dispose it afterwards.
        /// </summary>
        static PdfFont SaveAndReadFont(byte[] data, out PdfDocument savedDocument)
        {
            MemoryStream saved = new MemoryStream();
            using (PdfDocument document = new PdfDocument(new MemoryStream(data)))
                document.Save(saved);
            // The font is read from the saved bytes, not the original ones, so the test covers
            // what Save wrote.
            savedDocument = new PdfDocument(new MemoryStream(saved.ToArray()));
            return savedDocument.Pages[0].Resources.Fonts["F1"];
        }

        [Fact]
        public void StandardFontOfAPageIsReadBackAfterSaving()
        {
            byte[] data = CreateDocument("<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica-Bold /Encoding /WinAnsiEncoding >>",
                "BT /F1 12 Tf 10 50 Td (Hello) Tj ET");

            PdfDocument document;
            PdfFont font = SaveAndReadFont(data, out document);
            using (document)
            {
                Assert.Equal("Helvetica-Bold", font.FontName);
                Assert.Equal(PdfFontType.Type1, font.FontType);
                // A standard font given only by its BaseFont carries no font program.
                Assert.False(font.IsFullyDefined);
                Assert.Equal(1, document.Pages[0].Resources.Fonts.Count);
            }
        }

        [Fact]
        public void TextIsDrawnWhereTheWidthsOfTheStandardFontPlaceIt()
        {
            // eight spaces of Helvetica are 8 * 278 / 1000 em: the "i" begins 222 points right of x = 10
            byte[] data = CreateDocument("<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>",
                "BT /F1 100 Tf 10 20 Td (        i) Tj ET");

            using (Bitmap bitmap = PdfRenderTests.RenderFirstPage(data, 72))
            {
                // Columns are scanned from left to right, and the first column with any dark pixel
                // is taken.
                int first = -1;
                for (int x = 0; x < bitmap.Width && first < 0; x++)
                    for (int y = 0; y < bitmap.Height; y++)
                        if (bitmap.GetPixel(x, y).GetBrightness() < 0.5f)
                        {
                            first = x;
                            break;
                        }
                // At 72 dpi a point is a pixel, so the advance of "i" starts at column 10 + 222 =
                // 232; the range leaves room for the glyph's side bearing.
                Assert.InRange(first, 232, 250);
            }
        }

        /// <summary>
        /// A stream object of the TrueType font file (ASCIIHexDecode), for a font descriptor's FontFile2.
        /// </summary>
        static string TrueTypeFontFileObject()
        {
            // The program is hex-encoded so that the whole PDF stays text.
            byte[] program = File.ReadAllBytes(TrueTypeFontFile);
            StringBuilder hex = new StringBuilder(program.Length * 2 + 1);
            foreach (byte b in program)
                hex.Append(b.ToString("X2"));
            // '>' is the end-of-data marker of ASCIIHexDecode and counts towards /Length but not
            // /Length1. For example, a 100-byte program gives /Length 201 and /Length1 100.
            hex.Append('>');
            return "<< /Length " + hex.Length + " /Length1 " + program.Length + " /Filter /ASCIIHexDecode >>\nstream\n" + hex + "\nendstream";
        }

        /// <summary>
        /// FontFile2 is 7 0 R, so tests pass this descriptor as the first extra object (6) and the
        /// font file as the second (7).
        /// </summary>
        const string TrueTypeFontDescriptor = "<< /Type /FontDescriptor /FontName /DejaVuSans /Flags 32 /FontBBox [-1021 -463 1793 1232] /ItalicAngle 0 /Ascent 928 /Descent -236 /CapHeight 729 /StemV 80 /FontFile2 7 0 R >>";

        [Fact]
        public void EmbeddedTrueTypeFontIsReadBackWithItsProgram()
        {
            // Only code 65 has a width, which is enough for the single "A" drawn.
            byte[] data = CreateDocument(
                "<< /Type /Font /Subtype /TrueType /BaseFont /DejaVuSans /FirstChar 65 /LastChar 65 /Widths [684] /Encoding /WinAnsiEncoding /FontDescriptor 6 0 R >>",
                "BT /F1 12 Tf 10 50 Td (A) Tj ET",
                TrueTypeFontDescriptor, TrueTypeFontFileObject());

            PdfDocument document;
            PdfFont font = SaveAndReadFont(data, out document);
            using (document)
            {
                Assert.Equal(PdfFontType.TrueType, font.FontType);
                Assert.Equal("DejaVuSans", font.FontName);
                Assert.True(font.IsFullyDefined);
            }
        }

        /// <summary>
        /// The descendant font 8 0 R is the third extra object, after the descriptor (6) and the
        /// font file (7).
        /// </summary>
        [Fact]
        public void GlyphsOfAnEmbeddedTrueTypeFontAreDrawnFromTheirOutlines()
        {
            // Identity-H codes are glyph indices and the font has no ToUnicode: only the outlines can draw them
            byte[] data = CreateDocument(
                "<< /Type /Font /Subtype /Type0 /BaseFont /DejaVuSans /Encoding /Identity-H /DescendantFonts [8 0 R] >>",
                "BT /F1 60 Tf 10 20 Td <0024002500260027> Tj ET",
                TrueTypeFontDescriptor, TrueTypeFontFileObject(),
                "<< /Type /Font /Subtype /CIDFontType2 /BaseFont /DejaVuSans /CIDSystemInfo << /Registry (Adobe) /Ordering (Identity) /Supplement 0 >> /FontDescriptor 6 0 R /DW 600 >>");

            using (Bitmap bitmap = PdfRenderTests.RenderFirstPage(data, 72))
            {
                int above = 0, below = 0;
                for (int y = 0; y < bitmap.Height; y++)
                    for (int x = 0; x < bitmap.Width; x++)
                        if (bitmap.GetPixel(x, y).GetBrightness() < 0.5f)
                        {
                            // Rows 80 to 84 count as neither above nor below, which leaves a band
                            // for edge pixels at the baseline. The page is 100 high and the text
                            // origin is 20 up, so the baseline is at 100 - 20 = 80.
                            if (y < 80)
                                above++;
                            else if (y > 84)
                                below++;
                        }
                // the glyphs stand on the baseline (y = 80 on the bitmap)
                Assert.True(above > 200);
                // Any dark pixel below the band means a glyph was drawn lower than the baseline.
                Assert.Equal(0, below);
            }
        }

        [Fact]
        public void CodesOfACompositeFontAreTwoBytesMappedByToUnicodeRanges()
        {
            // The codespace <0000> to <FFFF> makes every code two bytes. The bfrange maps 0001,
            // 0002, 0003 to U+0041, U+0042, U+0043, so <000100020003> reads as "ABC".
            string cmap = "/CIDInit /ProcSet findresource begin 12 dict begin begincmap 1 begincodespacerange <0000> <FFFF> endcodespacerange " +
                "1 beginbfrange <0001> <0003> <0041> endbfrange endcmap end end";
            // The descendant font has no descriptor or program, so the extracted text depends on
            // ToUnicode alone.
            byte[] data = CreateDocument(
                "<< /Type /Font /Subtype /Type0 /BaseFont /Test /Encoding /Identity-H /DescendantFonts [6 0 R] /ToUnicode 7 0 R >>",
                "BT /F1 12 Tf 10 50 Td <000100020003> Tj ET",
                "<< /Type /Font /Subtype /CIDFontType2 /BaseFont /Test /CIDSystemInfo << /Registry (Adobe) /Ordering (Identity) /Supplement 0 >> /DW 500 >>",
                "<< /Length " + cmap.Length + " >>\nstream\n" + cmap + "\nendstream");

            Assert.Equal("ABC", GetText(data));
        }

        [Fact]
        public void DifferencesOfAnEncodingChangeTheTextOfTheirCodes()
        {
            // In C# source "\\200" is the PDF octal escape \200, that is, code 128.
            byte[] data = CreateDocument(
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding << /BaseEncoding /WinAnsiEncoding /Differences [65 /uni0416 /C] >> >>",
                "BT /F1 12 Tf 10 50 Td (ABC\\200) Tj ET");

            // A and B are renamed, C stays, code 128 is the euro sign of WinAnsiEncoding
            Assert.Equal("\u0416CC\u20AC", GetText(data));
        }

        [Fact]
        public void AToUnicodeCMapThatCannotBeReadLeavesTheTextToTheEncoding()
        {
            // The ToUnicode stream names a filter that does not exist, so only the WinAnsiEncoding
            // of the codes is left to give the text.
            byte[] data = CreateDocument(
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding /ToUnicode 6 0 R >>",
                "BT /F1 12 Tf 10 50 Td (AB) Tj ET",
                "<< /Length 4 /Filter /NoSuchFilter >>\nstream\nxxxx\nendstream");

            Assert.Equal("AB", GetText(data));
        }

        [Fact]
        public void TextOfAFontProgramThatCannotBeReadIsDrawnWithASubstitute()
        {
            byte[] data = CreateDocument(
                "<< /Type /Font /Subtype /TrueType /BaseFont /Broken /FirstChar 65 /LastChar 65 /Widths [700] /Encoding /WinAnsiEncoding /FontDescriptor 6 0 R >>",
                "BT /F1 60 Tf 10 20 Td (A) Tj ET",
                "<< /Type /FontDescriptor /FontName /Broken /Flags 32 /FontBBox [0 0 1000 1000] /ItalicAngle 0 /Ascent 900 /Descent -200 /CapHeight 700 /StemV 80 /FontFile2 7 0 R >>",
                "<< /Length 8 >>\nstream\nnot a ttf\nendstream");

            using (Bitmap bitmap = PdfRenderTests.RenderFirstPage(data, 72))
            {
                int dark = 0;
                for (int y = 0; y < bitmap.Height; y++)
                    for (int x = 0; x < 60; x++)
                        if (bitmap.GetPixel(x, y).GetBrightness() < 0.5f)
                            dark++;
                Assert.True(dark > 100);
            }
        }
        /// <summary>
        /// Draws the text on a new page (300 x 100 points) in a font of the document's font manager,
        /// with the font manager's work done before saving, and returns the saved document.
        /// </summary>
        static byte[] DrawAndSave(string text, System.Func<PdfDocument, PdfFont> getFont, System.Action<PdfDocument, PdfFont> beforeSaving)
        {
            // beforeSaving runs after DrawString, so the font manager sees the glyphs the text
            // uses, and before Save, so that its changes are written.
            using (PdfDocument document = new PdfDocument())
            {
                PdfPage page = new PdfPage(document, new RectangleF(0, 0, 300, 100));
                document.Pages.Add(page);
                PdfFont font = getFont(document);
                using (PdfGraphics graphics = page.GetGraphics())
                    graphics.DrawString(text, font, 40, new PdfBrush(Color.Black), new RectangleF(10, 10, 280, 80), PdfContentAlignment.Left | PdfContentAlignment.Top, false);
                beforeSaving(document, font);
                MemoryStream saved = new MemoryStream();
                document.Save(saved);
                return saved.ToArray();
            }
        }

        static int CountDarkPixels(byte[] data)
        {
            int dark = 0;
            using (Bitmap bitmap = PdfRenderTests.RenderFirstPage(data, 72))
                for (int y = 0; y < bitmap.Height; y++)
                    for (int x = 0; x < bitmap.Width; x++)
                        if (bitmap.GetPixel(x, y).GetBrightness() < 0.5f)
                            dark++;
            return dark;
        }

        [Fact]
        public void StandardFontOfTheFontManagerIsEmbeddedAndItsTextExtracted()
        {
            bool embedded = false;
            byte[] data = DrawAndSave("Hello", document => document.FontManager.GetStandardFont(PdfStandardFontType.Helvetica),
                (document, font) =>
                {
                    // The font manager must hand out the same instance for the same standard font.
                    Assert.Same(font, document.FontManager.GetStandardFont(PdfStandardFontType.Helvetica));
                    document.FontManager.EmbedFont(font);
                    embedded = font.IsFullyDefined;
                });

            Assert.True(embedded);
            Assert.Equal("Hello", GetText(data));
            Assert.True(CountDarkPixels(data) > 200);
        }

        [Fact]
        public void TrueTypeFontIsPackedToTheGlyphsOfItsText()
        {
            int fullSize = 0, packedSize = 0;
            bool packed = false;
            byte[] data = DrawAndSave("Packed", document => document.FontManager.CreateSimpleFontFromTrueTypeFont(TrueTypeFontFile),
                (document, font) =>
                {
                    // The size must be read before PackAllFonts, because packing replaces the
                    // program in the descriptor.
                    fullSize = GetFontProgramLength(font);
                    packed = document.FontManager.PackAllFonts();
                    packedSize = GetFontProgramLength(font);
                });

            Assert.True(packed);
            // Six letters need far fewer glyphs than the whole font file, so the packed program
            // must be under a quarter of the full size.
            Assert.True(packedSize < fullSize / 4);
            Assert.Equal("Packed", GetText(data));
            using (PdfDocument document = new PdfDocument(new MemoryStream(data)))
            {
                // The page has only one font, so the first value of the collection is that font.
                PdfFont font = First(document.Pages[0].Resources.Fonts.Values);
                Assert.Equal(PdfFontType.TrueType, font.FontType);
                Assert.True(font.IsFullyDefined);
            }
            Assert.True(CountDarkPixels(data) > 200);
        }

        [Fact]
        public void TrueTypeProgramConvertedToCffStillDrawsTheText()
        {
            bool converted = false;
            byte[] data = DrawAndSave("CFF", document => document.FontManager.CreateSimpleFontFromTrueTypeFont(TrueTypeFontFile),
                (document, font) => converted = document.FontManager.ConvertTrueTypeFontProgramToCffFontProgram(font, true));

            Assert.True(converted);
            using (PdfDocument document = new PdfDocument(new MemoryStream(data)))
            {
                PdfFont font = First(document.Pages[0].Resources.Fonts.Values);
                // The converted program has to be stored under FontFile3.
                Assert.True(font.GetDictionary().GetDictionary("FontDescriptor").Get("FontFile3") is Vintasoft.Imaging.Pdf.BasicTypes.PdfStream);
            }
            Assert.Equal("CFF", GetText(data));
            Assert.True(CountDarkPixels(data) > 200);
        }

        [Fact]
        public void SymbolReplacementWithoutNodesIsAcceptedForTheWholeDocument()
        {
            byte[] data = CreateDocument("<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>", "BT /F1 12 Tf 10 50 Td (AB) Tj ET");
            using (PdfDocument document = new PdfDocument(new MemoryStream(data)))
            {
                // Null nodes apply the replacement to the whole document. An empty map must leave
                // the text as it was.
                document.FontManager.ReplaceTextSymbols(new Dictionary<PdfTextSymbol, PdfTextSymbol[]>(), (PdfTreeNodeBase[])null);
                Assert.Equal("AB", document.Pages[0].TextRegion.TextContent);
            }
        }

        [Fact]
        public void FontOfAnotherDocumentIsRefusedByTheFontManager()
        {
            using (PdfDocument first = new PdfDocument())
            using (PdfDocument second = new PdfDocument())
            {
                PdfFont font = first.FontManager.GetStandardFont(PdfStandardFontType.Courier);
                // A font made by another document's font manager is refused with
                // InvalidOperationException.
                Assert.Throws<System.InvalidOperationException>(() => second.FontManager.EmbedFont(font));
                Assert.Throws<System.InvalidOperationException>(() => second.FontManager.PackFont(font));
                // The refused embedding must not have changed the font.
                Assert.False(font.IsFullyDefined);
            }
        }

        /// <summary>
        /// Returns null for an empty collection.
        /// </summary>
        static PdfFont First(System.Collections.Generic.ICollection<PdfFont> fonts)
        {
            foreach (PdfFont font in fonts)
                return font;
            return null;
        }

        /// <summary>
        /// Returns the length of the (decoded) font program of a font, read from its descriptor.
        /// </summary>
        static int GetFontProgramLength(PdfFont font)
        {
            Vintasoft.Imaging.Pdf.BasicTypes.PdfDictionary descriptor = font.GetDictionary().GetDictionary("FontDescriptor");
            // The keys are tried in this order, and 0 is returned when the descriptor holds none
            // of them.
            foreach (string key in new string[] { "FontFile", "FontFile2", "FontFile3" })
                if (descriptor.Get(key) is Vintasoft.Imaging.Pdf.BasicTypes.PdfStream)
                    return ((Vintasoft.Imaging.Pdf.BasicTypes.PdfStream)descriptor.Get(key)).GetDecodedData().Length;
            return 0;
        }
    }
}
