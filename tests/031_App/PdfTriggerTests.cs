using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;

using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Processing.Analyzers;
using Vintasoft.Imaging.Pdf.Processing.PdfA;
using Vintasoft.Imaging.Pdf.Tree;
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
        /// Returns only the reported triggers and drops the pass flag.
        /// </summary>
        static List<IProcessingCommandInfo> VerifyPdfA1b(byte[] data)
        {
            bool isPassed;
            return PdfATests.VerifyPdfA1b(data, out isPassed);
        }

        [Fact]
        public void CompressedMetadataStreamFailsPdfA1b()
        {
            MemoryStream converted = new MemoryStream();
            Assert.True(PdfATests.Convert(PdfATests.CreateDocument(), new PdfA1bConverter(), converted).IsSuccessful);
            // Baseline: the converter output has no filtered metadata, so a trigger found later
            // comes from the change below.
            Assert.DoesNotContain(PdfTriggers.DocumentMetadataUsesStreamFilter, VerifyPdfA1b(converted.ToArray()));

            // ISO 19005-1, 6.7.2: the metadata stream of the catalog shall not be filtered.
            MemoryStream changed = new MemoryStream();
            using (PdfDocument document = new PdfDocument(new MemoryStream(converted.ToArray())))
            {
                PdfStream metadata = (PdfStream)PdfBasicObject.Extract(document.Catalog.GetDictionary().Get("Metadata"));
                // Stores the decoded bytes again. The assertions below expect the stream to carry
                // a filter afterwards.
                metadata.SetData(metadata.GetDecodedData(), true);
                document.Save(changed);
            }
            List<IProcessingCommandInfo> reasons = VerifyPdfA1b(changed.ToArray());
            Assert.Contains(PdfTriggers.DocumentMetadataUsesStreamFilter, reasons);
            // The metadata is still present, so only the filter is reported, not a missing stream.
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
            // Baseline: a freshly saved file passes all three checks.
            Assert.DoesNotContain(PdfTriggers.FileHeaderDoesNotOccurAtOffset0, reasons);
            Assert.DoesNotContain(PdfTriggers.FileHeaderNotFollowedByFourBinaryChars, reasons);
            Assert.DoesNotContain(PdfTriggers.FileTrailerIDEntryIsMissing, reasons);

            // ISO 19005-1, 6.1.2 and 6.1.3: header at offset 0, then a comment of four bytes above 127;
            // the trailer has an ID. Shift the file, write the comment in ASCII and rename the ID key.
            Encoding latin1 = Encoding.GetEncoding(28591);
            // The 6-byte prefix moves the header off offset 0. Each replacement keeps its length,
            // and the Latin-1 round trip keeps every other byte as it was.
            string text = "%junk\n" + latin1.GetString(created.ToArray()).Replace("/ID", "/XX").Replace("\u00E2\u00E3\u00CF\u00D3", "abcd");
            reasons = VerifyPdfA1b(latin1.GetBytes(text));
            Assert.Contains(PdfTriggers.FileHeaderDoesNotOccurAtOffset0, reasons);
            Assert.Contains(PdfTriggers.FileHeaderNotFollowedByFourBinaryChars, reasons);
            Assert.Contains(PdfTriggers.FileTrailerIDEntryIsMissing, reasons);
        }
    }
}
