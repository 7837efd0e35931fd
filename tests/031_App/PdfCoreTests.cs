using System.IO;
using System.Text;

using Vintasoft.Imaging;
using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Processing;
using Vintasoft.Imaging.Processing;
using Vintasoft.Imaging.Pdf.Tree;
using Xunit;

namespace Tests
{
    public class PdfCoreTests
    {
        /// <summary>
        /// At 72 dpi a pixel is a point: width 100 gives a page 100 points wide, and every page is
        /// 200 points high.
        /// </summary>
        static byte[] CreateDocument(PdfFormat format, params int[] widthsInPixels)
        {
            using (PdfDocument document = new PdfDocument(format))
            {
                foreach (int width in widthsInPixels)
                    document.Pages.Add(new PdfPage(document, ImageSize.FromPixels(width, 200, new Resolution(72, 72))));
                MemoryStream stream = new MemoryStream();
                document.Save(stream);
                return stream.ToArray();
            }
        }

        [Fact]
        public void SavedDocumentOpensWithItsPages()
        {
            byte[] data = CreateDocument(PdfFormat.Pdf_14, 100, 300);
            using (PdfDocument document = new PdfDocument(new MemoryStream(data)))
            {
                Assert.Equal(2, document.Pages.Count);
                Assert.Equal(100f, document.Pages[0].Size.Width, 2);
                Assert.Equal(300f, document.Pages[1].Size.Width, 2);
                Assert.Equal(200f, document.Pages[1].Size.Height, 2);
            }
        }

        [Fact]
        public void RemovedPageIsGoneAfterSaveChanges()
        {
            MemoryStream stream = new MemoryStream();
            byte[] data = CreateDocument(PdfFormat.Pdf_14, 100, 300, 500);
            stream.Write(data, 0, data.Length);
            using (PdfDocument document = new PdfDocument(stream))
            {
                document.Pages.RemoveAt(1);
                document.SaveChanges();
            }
            // A rewrite without the removed page would shrink the file; growth shows the change
            // was appended after the original bytes.
            Assert.True(stream.Length > data.Length);
            // MemoryStream.ToArray also works on a closed stream, so it does not matter whether
            // disposing the document closed it.
            using (PdfDocument document = new PdfDocument(new MemoryStream(stream.ToArray())))
            {
                Assert.Equal(2, document.Pages.Count);
                // After removing index 1 (300), the pages are 100 and 500.
                Assert.Equal(500f, document.Pages[1].Size.Width, 2);
            }
        }

        [Fact]
        public void PackCommandWritesDocumentAnew()
        {
            byte[] data = CreateDocument(PdfFormat.Pdf_14, 100, 300, 500);
            MemoryStream output = new MemoryStream();
            using (PdfDocument document = new PdfDocument(new MemoryStream(data)))
            {
                document.Pages.RemoveAt(0);
                PdfDocumentPackCommand command = new PdfDocumentPackCommand(PdfFormat.Pdf_15);
                command.OutputStream = output;
                command.Execute(document, new ProcessingState());
            }
            using (PdfDocument document = new PdfDocument(new MemoryStream(output.ToArray())))
            {
                Assert.Equal("1.5", document.Format.Version);
                Assert.Equal(2, document.Pages.Count);
                Assert.Equal(300f, document.Pages[0].Size.Width, 2);
            }
        }

        [Fact]
        public void ResourcesTheContentDoesNotNameAreRemoved()
        {
            using (PdfDocument document = new PdfDocument())
            {
                PdfPage page = new PdfPage(document, ImageSize.FromPixels(100, 100, new Resolution(72, 72)));
                document.Pages.Add(page);
                PdfDictionary xObjects = new PdfDictionary(document);
                xObjects["Im1"] = new PdfName("Used");
                xObjects["Im2"] = new PdfName("Unused");
                page.Resources.GetDictionary()["XObject"] = xObjects;
                PdfStream content = new PdfStream(document);
                content.SetData(Encoding.ASCII.GetBytes("q 100 0 0 100 0 0 cm /Im1 Do Q"), true);
                page.GetDictionary()["Contents"] = content;

                PdfPageRemoveUnusedNamedResourcesCommand command = new PdfPageRemoveUnusedNamedResourcesCommand();
                // The content names only Im1, through Do, so Im2 is removed and the target is
                // reported as changed.
                Assert.IsType<ProcessingTargetChangedResult>(command.Execute(page, new ProcessingState()));
                Assert.True(xObjects.ContainsKey("Im1"));
                Assert.False(xObjects.ContainsKey("Im2"));
                // On the second run nothing is left to remove, so the result is null rather than a
                // changed-target result.
                Assert.Null(command.Execute(page, new ProcessingState()));
            }
        }

        [Fact]
        public void DocumentSavedOverItsOwnFile()
        {
            // A unique name, so runs at the same time don't share the file.
            string path = Path.Combine(Path.GetTempPath(), "pdfcore_" + System.Guid.NewGuid().ToString("N") + ".pdf");
            File.WriteAllBytes(path, CreateDocument(PdfFormat.Pdf_14, 100, 300));
            try
            {
                using (PdfDocument document = new PdfDocument(path))
                {
                    document.Pages.RemoveAt(0);
                    // Saves over the file the document was opened from; the reopened file must
                    // show only the second page.
                    document.Save(path);
                }
                using (PdfDocument document = new PdfDocument(path, true))
                    Assert.Equal(300f, document.Pages[0].Size.Width, 2);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void PagesRotatedByCommandKeepRotationAfterSave()
        {
            MemoryStream stream = new MemoryStream();
            byte[] data = CreateDocument(PdfFormat.Pdf_14, 100, 300);
            stream.Write(data, 0, data.Length);
            using (PdfDocument document = new PdfDocument(stream))
            {
                // -90 is stored as 270, the same turn within 0 to 359.
                new PdfPageProcessingCommandExecutor(new PdfPageRotateOrthogonally(-90)).Execute(document, new ProcessingState());
                document.SaveChanges();
            }
            using (PdfDocument document = new PdfDocument(new MemoryStream(stream.ToArray())))
            {
                Assert.Equal(270, document.Pages[0].Rotate);
                Assert.Equal(270, document.Pages[1].Rotate);
            }
        }

        [Fact]
        public void DocumentWithWrongCrossReferenceOffsetIsRebuilt()
        {
            // Code page 28591 (ISO-8859-1) maps every byte 0 to 255 to one character and back, so
            // binary stream data survives the string round trip.
            string text = Encoding.GetEncoding(28591).GetString(CreateDocument(PdfFormat.Pdf_14, 100, 300));
            int start = text.LastIndexOf("startxref");
            // Offset 9 points into the header rather than at a cross-reference section, so the
            // reader must rebuild the table to find the two pages.
            text = text.Substring(0, start) + "startxref\n9\n%%EOF\n";
            using (PdfDocument document = new PdfDocument(new MemoryStream(Encoding.GetEncoding(28591).GetBytes(text))))
                Assert.Equal(2, document.Pages.Count);
        }

        [Fact]
        public void ObjectsInObjectStreamAreRead()
        {
            // objects 2 (pages) and 3 (page) stand in object stream 4; a cross-reference stream (5) lists them
            StringBuilder file = new StringBuilder("%PDF-1.5\n");
            // Offsets are counted in characters, which equal bytes since ISO-8859-1 writes each
            // character as one byte.
            int catalogOffset = file.Length;
            file.Append("1 0 obj\n<</Type/Catalog/Pages 2 0 R>>\nendobj\n");
            string objects = "<</Type/Pages/Kids[3 0 R]/Count 1>> <</Type/Page/Parent 2 0 R/MediaBox[0 0 123 456]/Rotate 90>>";
            // Pairs of object number and offset from First. The first dictionary is 35 characters,
            // so with the separating space object 3 starts at 36; First is header.Length, 9.
            string header = "2 0 3 36 ";
            int objectStreamOffset = file.Length;
            file.Append("4 0 obj\n<</Type/ObjStm/N 2/First " + header.Length + "/Length " + (header.Length + objects.Length) + ">>\nstream\n" + header + objects + "\nendstream\nendobj\n");
            int xrefOffset = file.Length;
            // Rows of W [1 2 1] for objects 0 to 5: a type byte, a two-byte big-endian field and a
            // one-byte field. Offsets are split into high and low byte, so the file must stay
            // under 65536 bytes.
            byte[] entries = new byte[] {
                0, 0, 0, 255,
                1, (byte)(catalogOffset >> 8), (byte)catalogOffset, 0,
                2, 0, 4, 0,
                2, 0, 4, 1,
                1, (byte)(objectStreamOffset >> 8), (byte)objectStreamOffset, 0,
                1, (byte)(xrefOffset >> 8), (byte)xrefOffset, 0 };
            file.Append("5 0 obj\n<</Type/XRef/Size 6/Root 1 0 R/W[1 2 1]/Length " + entries.Length + ">>\nstream\n");
            file.Append(Encoding.GetEncoding(28591).GetString(entries));
            file.Append("\nendstream\nendobj\nstartxref\n" + xrefOffset + "\n%%EOF\n");
            using (PdfDocument document = new PdfDocument(new MemoryStream(Encoding.GetEncoding(28591).GetBytes(file.ToString()))))
            {
                Assert.Equal(1, document.Pages.Count);
                Assert.Equal(456f, document.Pages[0].Size.Height, 2);
                Assert.Equal(90, document.Pages[0].Rotate);
            }
        }

        [Fact]
        public void FilterChainIsUndoneInOrder()
        {
            // the LZW example of ISO 32000-1, 7.4.4.2, written in ASCII base-85
            PdfStream stream = new PdfStream(null);
            stream["Filter"] = new PdfArray(null, new PdfName("ASCII85Decode"), new PdfName("LZWDecode"));
            stream.EncodedData = Encoding.ASCII.GetBytes("J.#a]+q+m6!<~>");
            // The filters are undone in array order: ASCII base-85 first, then LZW.
            Assert.Equal("-----A---B", Encoding.ASCII.GetString(stream.GetDecodedData()));

            // Flate data of two PNG rows (None, Up) of two one-byte pixels
            PdfStream predicted = new PdfStream(null);
            predicted["Filter"] = new PdfName("FlateDecode");
            PdfDictionary parameters = new PdfDictionary();
            // Predictor 10 and above means PNG prediction with a filter byte per row. Columns 2
            // gives two-byte rows, so two rows decode to four bytes.
            parameters["Predictor"] = new PdfIntegerNumber(12);
            parameters["Columns"] = new PdfIntegerNumber(2);
            predicted["DecodeParms"] = parameters;
            predicted.EncodedData = new byte[] { 120, 156, 99, 96, 100, 98, 98, 100, 4, 0, 0, 28, 0, 8 };
            Assert.Equal(new byte[] { 1, 2, 2, 3 }, predicted.GetDecodedData());
        }

        [Fact]
        public void DamagedFileIsRefused()
        {
            byte[] data = Encoding.ASCII.GetBytes("%PDF-1.4\nthis file lost its objects\n%%EOF\n");
            // A file with a header but no objects, and one with no header at all, both throw
            // PdfException instead of opening.
            Assert.Throws<PdfException>(() => new PdfDocument(new MemoryStream(data)));
            Assert.Throws<PdfException>(() => new PdfDocument(new MemoryStream(Encoding.ASCII.GetBytes("not a pdf"))));
        }
    }
}
