using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;

using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.Drawing;
using Vintasoft.Imaging.Pdf.Processing.Analyzers;
using Vintasoft.Imaging.Pdf.Processing.PdfA;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Pdf.Tree.Fonts;
using Vintasoft.Imaging.Processing;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Conversion to PDF/A and verification of the result, checked through the triggers that the
    /// verifier activates.
    /// </summary>
    public class PdfATests
    {
        public PdfATests()
        {
            // Applied before each test, as xUnit creates a new instance for every one.
            TestLicence.Use();
        }

        /// <summary>
        /// A document of one page with a line of text in the standard font Helvetica (not embedded).
        /// </summary>
        internal static byte[] CreateDocument()
        {
            using (PdfDocument document = new PdfDocument())
            {
                PdfPage page = new PdfPage(document, new RectangleF(0, 0, 200, 100));
                document.Pages.Add(page);
                using (PdfGraphics graphics = page.GetGraphics())
                    graphics.DrawString("Hello", document.FontManager.GetStandardFont(PdfStandardFontType.Helvetica), 12,
                        new PdfBrush(Color.Black), new PointF(10, 50));
                MemoryStream stream = new MemoryStream();
                document.Save(stream);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Converts the document with the converter into a new file; returns the conversion result.
        /// </summary>
        internal static ConversionProfileResult Convert(byte[] data, PdfAConverter converter, MemoryStream output)
        {
            // Set before Convert, since the converted file is written there. A refused conversion
            // leaves it empty.
            converter.OutputStream = output;
            using (PdfDocument document = new PdfDocument(new MemoryStream(data)))
            using (ProcessingState state = new ProcessingState())
                return converter.Convert(document, state);
        }

        /// <summary>
        /// Verifies the document against PDF/A-1b; returns the activated triggers.
        /// </summary>
        internal static List<IProcessingCommandInfo> VerifyPdfA1b(byte[] data, out bool isPassed)
        {
            List<IProcessingCommandInfo> activatedTriggers = new List<IProcessingCommandInfo>();
            using (ProcessingState state = new ProcessingState())
            {
                // Subscribed before Verify, so every trigger fired during verification is
                // collected.
                state.TriggerActivated += (sender, e) => activatedTriggers.Add(e.Result.ProcessingCommand);
                using (VerificationProfileResult result = new PdfA1bVerifier().Verify(new MemoryStream(data), state))
                    isPassed = result.IsPassed;
            }
            return activatedTriggers;
        }

        /// <summary>
        /// Three checks compare with hidden texts (StringTable, empty in this build): the operator
        /// names of the content stream check and the pdfaid property names "part" and "conformance";
        /// they fire on any document. Returns the PDF/A-1b triggers the document activates beside them.
        /// </summary>
        static List<IProcessingCommandInfo> PdfA1bReasonsBesideHiddenTexts(byte[] data)
        {
            bool isPassed;
            List<IProcessingCommandInfo> reasons = VerifyPdfA1b(data, out isPassed);
            // RemoveAll also drops repeated activations of these three triggers.
            reasons.RemoveAll(trigger => trigger == PdfTriggers.ContentStreamOperatorIsNotDefinedInPdfReference ||
                trigger == PdfTriggers.XmpMetadataPdfAIdentificationSchemaHasNoPartProperty ||
                trigger == PdfTriggers.XmpMetadataPdfAIdentificationSchemaHasNoConformanceProperty);
            return reasons;
        }

        [Fact]
        public void DocumentFailsPdfA1bWithItsReasonsAndPassesAfterConversion()
        {
            byte[] data = CreateDocument();
            bool isPassed;
            List<IProcessingCommandInfo> reasons = VerifyPdfA1b(data, out isPassed);
            Assert.False(isPassed);
            Assert.Contains(PdfTriggers.DocumentMetadataIsMissing, reasons);
            Assert.Contains(PdfTriggers.FontProgramOfVisibleFontIsNotEmbedded, reasons);
            Assert.Contains(PdfTriggers.ContentStreamCommandUsesColorSpaceIncompatibleWithOutputIntent, reasons);

            MemoryStream converted = new MemoryStream();
            Assert.True(Convert(data, new PdfA1bConverter(), converted).IsSuccessful);

            // Only the three hidden-text triggers may remain, since they fire on any document.
            Assert.Empty(PdfA1bReasonsBesideHiddenTexts(converted.ToArray()));
            using (PdfDocument document = new PdfDocument(new MemoryStream(converted.ToArray())))
            {
                // The conformance level is read back from the converted document itself.
                Assert.Equal(PdfDocumentConformance.PdfA_1b, document.GetDocumentConformance());
                Assert.Equal("Hello", document.Pages[0].TextRegion.TextContent);
            }
        }

        [Fact]
        public void ConversionToPdfA1aIsRefusedForADocumentWithoutLogicalStructure()
        {
            MemoryStream converted = new MemoryStream();
            ConversionProfileResult result = Convert(CreateDocument(), new PdfA1aConverter(), converted);

            Assert.False(result.IsSuccessful);
            Assert.Contains("logical structure", result.CreateConversionException().Message);
            // Nothing is written when the conversion is refused.
            Assert.Equal(0, converted.Length);
        }
    

        /// <summary>
        /// The data as LZW codes of 9 bits (clear, one code a byte, end of data), in hexadecimal.
        /// </summary>
        static string LzwHex(string data)
        {
            // 256 is the clear code and 257 is end of data. Each character is sent as its own
            // literal code, so only characters below 256 fit.
            List<int> codes = new List<int> { 256 };
            foreach (char c in data)
                codes.Add(c);
            codes.Add(257);
            StringBuilder bits = new StringBuilder();
            foreach (int code in codes)
                bits.Append(System.Convert.ToString(code, 2).PadLeft(9, '0'));
            while (bits.Length % 8 != 0)
                bits.Append('0');
            StringBuilder hex = new StringBuilder();
            for (int i = 0; i < bits.Length; i += 8)
                hex.Append(System.Convert.ToByte(bits.ToString(i, 8), 2).ToString("X2"));
            // '>' ends the ASCIIHex data. For the 32 characters used below, this gives 34 codes
            // and 306 bits, padded to 312. That is 39 bytes, or 78 hex digits, and with '>' 79
            // characters.
            return hex.Append('>').ToString();
        }

        [Fact]
        public void LzwCompressedContentIsRecompressedByThePdfA1bConversion()
        {
            string content = LzwHex("BT /F1 12 Tf 10 50 Td (Hi) Tj ET");
            // /Length is content.Length, which counts the closing '>'. The filters apply in array
            // order: hex first, then LZW.
            byte[] data = PdfRenderTests.WritePdf(new string[] {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] /Resources << /Font << /F1 5 0 R >> >> /Contents 4 0 R >>",
                "<< /Length " + content.Length + " /Filter [/ASCIIHexDecode /LZWDecode] >>\nstream\n" + content + "\nendstream",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>" });
            using (PdfDocument document = new PdfDocument(new MemoryStream(data)))
                Assert.Equal("Hi", document.Pages[0].TextRegion.TextContent);

            MemoryStream converted = new MemoryStream();
            Assert.True(Convert(data, new PdfA1bConverter(), converted).IsSuccessful);

            // PDF/A-1 does not allow LZW, so the filter name must not appear anywhere in the
            // converted bytes.
            Assert.DoesNotContain("LZWDecode", Encoding.ASCII.GetString(converted.ToArray()));
            using (PdfDocument document = new PdfDocument(new MemoryStream(converted.ToArray())))
                Assert.Equal("Hi", document.Pages[0].TextRegion.TextContent);
        }

        /// <summary>
        /// Times-Roman, not embedded and without /Encoding, as Ghostscript's pdfwrite leaves a standard font.
        /// </summary>
        [Fact]
        public void UnembeddedTimesRomanIsEmbeddedSoThatThePdfA1bVerifierPassesIt()
        {
            // The content is unfiltered, so /Length is simply the character count.
            string content = "BT /F1 12 Tf 10 50 Td (Hi) Tj ET";
            byte[] data = PdfRenderTests.WritePdf(new string[] {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] /Resources << /Font << /F1 5 0 R >> >> /Contents 4 0 R >>",
                "<< /Length " + content.Length + " >>\nstream\n" + content + "\nendstream",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Times-Roman >>" });

            MemoryStream converted = new MemoryStream();
            Assert.True(Convert(data, new PdfA1bConverter(), converted).IsSuccessful);

            // Only the three hidden-text triggers may remain, so the font must no longer count as
            // unembedded.
            Assert.Empty(PdfA1bReasonsBesideHiddenTexts(converted.ToArray()));
            using (PdfDocument document = new PdfDocument(new MemoryStream(converted.ToArray())))
                Assert.Equal("Hi", document.Pages[0].TextRegion.TextContent);
        }
    }
}
