using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Threading;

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
                string error = null;
                bool printed = false;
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
            using (PdfDocument printed = new PdfDocument(new MemoryStream(PrintAndReadOutput(print))))
                return printed.Pages.Count;
        }

        /// <summary>
        /// Prints, then waits for the PDF that the CUPS-PDF printer writes for the job (a new or newly
        /// written file in its "Out" folder, the user's home PDF folder) and returns its bytes.
        /// </summary>
        internal static byte[] PrintAndReadOutput(Action print)
        {
            string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
            string folder = Path.Combine(home, "PDF");
            foreach (string line in File.ReadAllLines("/etc/cups/cups-pdf.conf"))
                if (line.StartsWith("Out "))
                    folder = line.Substring(4).Trim().Replace("${HOME}", home);
            string[] folders = new string[] { folder, "/var/spool/cups-pdf/ANONYMOUS" };
            Func<string[]> files = () => folders.Where(Directory.Exists).SelectMany(f => Directory.GetFiles(f, "*.pdf")).ToArray();
            var before = files().ToDictionary(file => file, File.GetLastWriteTimeUtc);
            print();
            string output = null;
            for (int i = 0; i < 120 && output == null; i++)
            {
                output = files().FirstOrDefault(file => !before.ContainsKey(file) || File.GetLastWriteTimeUtc(file) > before[file]);
                if (output == null)
                    Thread.Sleep(500);
            }
            Assert.NotNull(output);
            // cups-pdf may still be writing the file
            long length = -1;
            while (length != new FileInfo(output).Length)
            {
                length = new FileInfo(output).Length;
                Thread.Sleep(1000);
            }
            return File.ReadAllBytes(output);
        }
    }
}
