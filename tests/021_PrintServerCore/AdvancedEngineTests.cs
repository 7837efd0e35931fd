using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;

using PrintServer.Core;
using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.Drawing;
using Vintasoft.Imaging.Pdf.Tree;
using Xunit;

namespace Tests
{
    public class AdvancedEngineTests
    {
        public AdvancedEngineTests()
        {
            TestLicence.Use();
        }

        [Fact]
        public void AdvancedEnginePrintsEveryPageOfAPdf()
        {
            string path = WritePdf(3);
            try
            {
                // Set to null because it is assigned only inside the lambda, so the compiler
                // cannot treat it as assigned when Assert.True reads it.
                string error = null;
                bool printed = false;
                // The print runs inside CountPrintedPages so that the output it reads is the one
                // this job produces.
                int pages = CountPrintedPages(() => printed = PdfPrint.PrintDocument(path, new PrinterSettings().PrinterName,
                    PrintEngine.AdvancedPrinting, PaperOrientation.auto, 100, PrintMode.fit, false, 1, -1, "", null, false, "", "", out error));
                Assert.True(printed, error);
                Assert.Equal(3, pages);
            }
            finally
            {
                File.Delete(path);
            }
        }

        /// <summary>
        /// Writes a PDF of pages 200 x 300 points, each with a black rectangle, to a new temporary file.
        /// </summary>
        internal static string WritePdf(int pageCount)
        {
            // A GUID per call keeps concurrent tests from sharing a file; "N" gives 32 hex digits
            // with no dashes.
            string path = Path.Combine(Path.GetTempPath(), "d22_" + Guid.NewGuid().ToString("N") + ".pdf");
            using (PdfDocument document = new PdfDocument())
            {
                for (int i = 0; i < pageCount; i++)
                {
                    PdfPage page = new PdfPage(document, new RectangleF(0, 0, 200, 300));
                    document.Pages.Add(page);
                    using (PdfGraphics graphics = page.GetGraphics())
                        graphics.FillRectangle(new PdfBrush(Color.Black), new RectangleF(20, 20, 100, 100));
                }
                document.Save(path);
            }
            return path;
        }

        /// <summary>
        /// Prints and returns the page count of the PDF that the CUPS-PDF printer writes for the job.
        /// </summary>
        internal static int CountPrintedPages(Action print)
        {
            using (PdfDocument printed = new PdfDocument(new MemoryStream(PdfDrawingTests.PrintAndReadOutput(print))))
                return printed.Pages.Count;
        }
    }
}
