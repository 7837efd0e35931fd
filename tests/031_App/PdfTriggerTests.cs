using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;

using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Drawing;
using Vintasoft.Imaging.Pdf.Processing.Analyzers;
using Vintasoft.Imaging.Pdf.Processing.PdfA;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Pdf.Tree.Fonts;
using Vintasoft.Imaging.Processing;
using Xunit;

namespace Tests
{
    public class PdfTriggerTests
    {
        public PdfTriggerTests()
        {
            TestLicence.Use();
        }

        /// <summary>
        /// Returns the triggers that PDF/A-1b verification of the file activates.
        /// </summary>
        static List<IProcessingCommandInfo> VerifyPdfA1b(byte[] data)
        {
            List<IProcessingCommandInfo> activatedTriggers = new List<IProcessingCommandInfo>();
            using (ProcessingState state = new ProcessingState())
            {
                state.TriggerActivated += (sender, e) => activatedTriggers.Add(e.Result.ProcessingCommand);
                new PdfA1bVerifier().Verify(new MemoryStream(data), state).Dispose();
            }
            return activatedTriggers;
        }

        [Fact]
        public void CompressedMetadataStreamFailsPdfA1b()
        {
            MemoryStream created = new MemoryStream();
            using (PdfDocument document = new PdfDocument())
            {
                PdfPage page = new PdfPage(document, new RectangleF(0, 0, 200, 100));
                document.Pages.Add(page);
                using (PdfGraphics graphics = page.GetGraphics())
                    graphics.DrawString("Hello", document.FontManager.GetStandardFont(PdfStandardFontType.Helvetica), 12,
                        new PdfBrush(Color.Black), new PointF(10, 50));
                document.Save(created);
            }
            MemoryStream converted = new MemoryStream();
            PdfA1bConverter converter = new PdfA1bConverter();
            converter.OutputStream = converted;
            using (PdfDocument document = new PdfDocument(new MemoryStream(created.ToArray())))
            using (ProcessingState state = new ProcessingState())
                Assert.True(converter.Convert(document, state).IsSuccessful);
            Assert.DoesNotContain(PdfTriggers.DocumentMetadataUsesStreamFilter, VerifyPdfA1b(converted.ToArray()));

            // ISO 19005-1, 6.7.2: the metadata stream of the catalog shall not be filtered.
            MemoryStream changed = new MemoryStream();
            using (PdfDocument document = new PdfDocument(new MemoryStream(converted.ToArray())))
            {
                PdfStream metadata = (PdfStream)PdfBasicObject.Extract(document.Catalog.GetDictionary().Get("Metadata"));
                metadata.SetData(metadata.GetDecodedData(), true);
                document.Save(changed);
            }
            List<IProcessingCommandInfo> reasons = VerifyPdfA1b(changed.ToArray());
            Assert.Contains(PdfTriggers.DocumentMetadataUsesStreamFilter, reasons);
            Assert.DoesNotContain(PdfTriggers.DocumentMetadataIsMissing, reasons);
        }

        [Fact]
        public void FileHeaderAndTrailerChecksOfPdfA1bReadTheFileBytes()
        {
            MemoryStream created = new MemoryStream();
            using (PdfDocument document = new PdfDocument())
            {
                document.Pages.Add(new PdfPage(document, new RectangleF(0, 0, 200, 100)));
                document.Save(created);
            }
            List<IProcessingCommandInfo> reasons = VerifyPdfA1b(created.ToArray());
            Assert.DoesNotContain(PdfTriggers.FileHeaderDoesNotOccurAtOffset0, reasons);
            Assert.DoesNotContain(PdfTriggers.FileHeaderNotFollowedByFourBinaryChars, reasons);
            Assert.DoesNotContain(PdfTriggers.FileTrailerIDEntryIsMissing, reasons);

            // ISO 19005-1, 6.1.2 and 6.1.3: header at offset 0, then a comment of four bytes above 127;
            // the trailer has an ID. Shift the file, write the comment in ASCII and rename the ID key.
            Encoding latin1 = Encoding.GetEncoding(28591);
            string text = "%junk\n" + latin1.GetString(created.ToArray()).Replace("/ID", "/XX").Replace("\u00E2\u00E3\u00CF\u00D3", "abcd");
            reasons = VerifyPdfA1b(latin1.GetBytes(text));
            Assert.Contains(PdfTriggers.FileHeaderDoesNotOccurAtOffset0, reasons);
            Assert.Contains(PdfTriggers.FileHeaderNotFollowedByFourBinaryChars, reasons);
            Assert.Contains(PdfTriggers.FileTrailerIDEntryIsMissing, reasons);
        }
    }
}
