using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Threading;

using PrintServer.Core;
using Vintasoft.Imaging;
using Vintasoft.Imaging.Pdf;
using Xunit;
// 031 has a namespace App, which hides the server's class App from the using above.
using ServerApp = PrintServer.Core.App;

namespace Tests
{
    public class PrintServerTests
    {
        public PrintServerTests()
        {
            TestLicence.Use();
            // The direct engine opens the PDF through ImageCollection, which finds the PDF decoder by type
            // names that the library's string table hides (empty in this build): the test registers it.
            if (!Vintasoft.Imaging.Codecs.AvailableCodecs.IsCodecAvailable("Pdf"))
                Vintasoft.Imaging.Codecs.AvailableCodecs.AddCodec(new Vintasoft.Imaging.Codecs.Decoders.PdfCodec());
        }

        [Fact]
        public void DirectEnginePrintsEveryPageOfAPdf()
        {
            using (PdfDocument printed = PrintedPages(PrintEngine.DirectPrinting))
                Assert.Equal(3, printed.Pages.Count);
        }

        [Fact]
        public void AsImageEnginePrintsEveryPageFittedToThePaper()
        {
            using (PdfDocument printed = PrintedPages(PrintEngine.PrintAsImage))
            {
                Assert.Equal(3, printed.Pages.Count);
                PdfRenderingSettings settings = new PdfRenderingSettings();
                // At 20 dpi the pixel loop stays small: a sheet of 8.5 x 11 inches renders as 170
                // x 220 pixels.
                settings.Resolution = new Resolution(20, 20);
                using (VintasoftImage image = printed.Pages[0].Render(settings, null, null))
                using (Bitmap page = image.GetAsBitmap())
                {
                    // The square is 100 x 100 on a 200 x 300 page, 10000 of 60000 points. Fitting
                    // scales both together, so the share stays near 1/6, or 16.7%, and the range
                    // allows for margins and the paper's shape.
                    int dark = 0;
                    for (int y = 0; y < page.Height; y++)
                        for (int x = 0; x < page.Width; x++)
                            if (page.GetPixel(x, y).GetBrightness() < 0.5f)
                                dark++;
                    // the square, a sixth of the page, grown with the page to the paper: about 16% of the sheet
                    Assert.InRange(dark / (float)(page.Width * page.Height), 0.12f, 0.20f);
                }
            }
        }

        /// <summary>
        /// Prints a PDF of three pages, each with a black square, fitted to the paper of the default printer,
        /// and returns the printed PDF.
        /// </summary>
        static PdfDocument PrintedPages(PrintEngine engine)
        {
            string path = AdvancedEngineTests.WritePdf(3);
            try
            {
                string error = null;
                bool printed = false;
                byte[] output = PdfDrawingTests.PrintAndReadOutput(() => printed = PdfPrint.PrintDocument(path, new PrinterSettings().PrinterName,
                    engine, PaperOrientation.auto, 100, PrintMode.fit, false, 1, -1, "", null, false, "", "", out error));
                Assert.True(printed, error);
                // The caller owns the returned document and disposes it.
                return new PdfDocument(new MemoryStream(output));
            }
            finally
            {
                File.Delete(path);
            }
        }

        /// <summary>
        /// Starts the hot-folder server on a new temporary folder printing to the default printer as images,
        /// with its archive and error folders beside it, and runs the action with the three folders.
        /// </summary>
        static void WithServer(Action<string, string, string> action)
        {
            string root = Path.Combine(Path.GetTempPath(), "s22_" + Guid.NewGuid().ToString("N"));
            string hot = Path.Combine(root, "hot"), archive = Path.Combine(root, "archive"), error = Path.Combine(root, "error");
            foreach (string folder in new string[] { hot, archive, error })
                Directory.CreateDirectory(folder);
            ServerApp.Init();
            ServerApp.Settings.ArchiveFolder = archive;
            ServerApp.Settings.ErrorFolder = error;
            ServerApp.Settings.PrintEngine = (int)PrintEngine.PrintAsImage;
            // Cleared so the server watches only this test's hot folder, not folders from earlier
            // settings.
            ServerApp.Settings.Folders.Clear();
            ServerApp.Settings.Folders.Add(new Folder { Name = "Test", Path = hot, PrintPrinterName = new PrinterSettings().PrinterName });
            ServerApp.StartProcessing();
            try
            {
                action(hot, archive, error);
            }
            finally
            {
                // Processing stops before the tree is deleted, so the server is not left watching
                // a removed folder.
                ServerApp.StopProcessing();
                Directory.Delete(root, true);
            }
        }

        static void WaitFor(Func<bool> condition)
        {
            // At most 120 polls of 500 ms, one minute. On timeout it returns without failing, and
            // the assertions that follow report the failure.
            for (int i = 0; i < 120 && !condition(); i++)
                Thread.Sleep(500);
        }

        [Fact]
        public void HotFolderPrintsADroppedPdfAndMovesItToTheArchive()
        {
            string path = AdvancedEngineTests.WritePdf(3);
            try
            {
                WithServer((hot, archive, error) =>
                {
                    int pages = AdvancedEngineTests.CountPrintedPages(() =>
                    {
                        // The drop happens inside the print action so the captured output belongs
                        // to this job. The file's arrival in the archive marks the job as done.
                        File.Copy(path, Path.Combine(hot, "job.pdf"));
                        WaitFor(() => File.Exists(Path.Combine(archive, "job.pdf")));
                    });
                    Assert.Equal(3, pages);
                    Assert.True(File.Exists(Path.Combine(archive, "job.pdf")));
                    Assert.False(File.Exists(Path.Combine(hot, "job.pdf")));
                });
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void ControlFileSendsItsFileToItsPrinterWithItsCopies()
        {
            string path = AdvancedEngineTests.WritePdf(1);
            try
            {
                WithServer((hot, archive, error) =>
                {
                    string job = Path.Combine(hot, "job1");
                    Directory.CreateDirectory(job);
                    File.Copy(path, Path.Combine(job, "a.pdf"));
                    int pages = AdvancedEngineTests.CountPrintedPages(() =>
                    {
                        // file, printer, tray, copies
                        File.WriteAllText(Path.Combine(job, "a.pcf"), "a.pdf\t" + new PrinterSettings().PrinterName + "\t\t2\n");
                        // The job folder disappearing is the sign that the control file has been
                        // handled.
                        WaitFor(() => !Directory.Exists(job));
                    });
                    // One page printed in 2 copies gives 2 printed pages.
                    Assert.Equal(2, pages);
                    Assert.True(File.Exists(Path.Combine(archive, "a.pdf")));
                    Assert.False(Directory.Exists(job));
                });
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void ControlFileLineOutsideItsFolderIsSkipped()
        {
            WithServer((hot, archive, error) =>
            {
                // outside.pdf sits in the root beside hot, so "../../outside.pdf" from hot/job2
                // resolves to it. The line must be skipped without printing, moving or deleting
                // that file.
                string outside = Path.Combine(Path.GetDirectoryName(hot), "outside.pdf");
                File.WriteAllText(outside, "kept");
                string job = Path.Combine(hot, "job2");
                Directory.CreateDirectory(job);
                File.WriteAllText(Path.Combine(job, "b.pcf"), "../../outside.pdf\n");
                WaitFor(() => !Directory.Exists(job));
                Assert.False(Directory.Exists(job));
                Assert.True(File.Exists(outside));
                Assert.Empty(Directory.GetFiles(archive));
                // A skipped line is not a failure, so nothing reaches the error folder either.
                Assert.Empty(Directory.GetFiles(error));
            });
        }

        [Fact]
        public void HotFolderMovesAFileThatFailsToPrintToTheErrorFolder()
        {
            WithServer((hot, archive, error) =>
            {
                // Plain text under a .pdf name fails to print, which sends it to the error folder
                // and never to the archive.
                File.WriteAllText(Path.Combine(hot, "bad.pdf"), "not a PDF");
                WaitFor(() => File.Exists(Path.Combine(error, "bad.pdf")));
                Assert.True(File.Exists(Path.Combine(error, "bad.pdf")));
                Assert.False(File.Exists(Path.Combine(archive, "bad.pdf")));
            });
        }

        [Fact]
        public void PageRangeTakesSinglePagesRangesAndTheLastPage()
        {
            // Commas and semicolons both separate and spaces are allowed. $ is the last page, 7
            // here. The result is ascending whatever the input order.
            Assert.Equal(new int[] { 1, 2, 3, 5, 7 }, PdfPrint.ParsePageRange("5, 1-3;$", 7).ToArray());
            Assert.Equal(new int[] { 6, 7 }, PdfPrint.ParsePageRange("6-$", 7).ToArray());
        }

        [Fact]
        public void SavedSettingsLoadBackWithTheirFolders()
        {
            string path = Path.Combine(Path.GetTempPath(), "s22_" + Guid.NewGuid().ToString("N") + ".xml");
            try
            {
                AppSettings settings = new AppSettings();
                // The file does not exist yet, so this load must give defaults without throwing.
                settings.Load(path);
                settings.PageRange = "2-3";
                settings.Folders.Add(new Folder { Name = "In", Path = "/tmp/in", PrintPrinterName = "P", ErrorAction = 1 });
                settings.Save(path);

                AppSettings loaded = new AppSettings();
                loaded.Load(path);
                Assert.Equal("2-3", loaded.PageRange);
                Assert.Single(loaded.Folders);
                Assert.Equal("/tmp/in", loaded.Folders[0].Path);
                Assert.Equal("P", loaded.Folders[0].PrintPrinterName);
                Assert.Equal(1, loaded.Folders[0].ErrorAction);
            }
            finally
            {
                File.Delete(path);
                // the backup that Save writes beside the file
                File.Delete(Path.ChangeExtension(path, null) + "_back.xml");
            }
        }
    }
}
