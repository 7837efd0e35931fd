using System;
using System.Diagnostics;
using System.Drawing.Printing;
using System.IO;

using Vintasoft.Imaging.Pdf;
using Xunit;

namespace Tests
{
    public class PrintServerAppTests
    {
        public PrintServerAppTests()
        {
            // xUnit builds a new instance for every test, so the licence is registered before each
            // one runs.
            TestLicence.Use();
        }

        /// <summary>
        /// Runs PrintServer.Core.App.exe (beside the tests) as 021 starts it and returns its exit code and process id.
        /// </summary>
        static int Run(string arguments, out int processId)
        {
            // The program is looked up beside the test assembly, so it has to be copied into the
            // test output folder.
            string exe = Path.Combine(Path.GetDirectoryName(typeof(PrintServerAppTests).Assembly.Location), "PrintServer.Core.App.exe");
            using (Process process = Process.Start(new ProcessStartInfo(exe, arguments) { UseShellExecute = false }))
            {
                processId = process.Id;
                // The wait is capped at two minutes, so a print that hangs fails this assertion
                // instead of blocking the run.
                Assert.True(process.WaitForExit(120000));
                return process.ExitCode;
            }
        }

        [Fact]
        public void PageRangeTwoToThreeOfAThreePagePdfPrintsTwoPages()
        {
            string path = AdvancedEngineTests.WritePdf(3);
            try
            {
                // exitCode starts at -1, so if the callback never runs the check for 0 fails.
                int processId, exitCode = -1;
                // Pages 2 and 3 of a three-page file give two printed pages.
                int pages = AdvancedEngineTests.CountPrintedPages(() => exitCode = Run("/filepath=\"" + path + "\" /printer=\"" +
                    new PrinterSettings().PrinterName + "\" /mode=0 /engine=1 /pagerange=2-3", out processId));
                Assert.Equal(0, exitCode);
                Assert.Equal(2, pages);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void LandscapeOrientationGivesALandscapeSheetWithEnginesOneAndTwo()
        {
            string path = AdvancedEngineTests.WritePdf(1);
            try
            {
                foreach (string engine in new string[] { "1", "2" })
                {
                    int processId, exitCode = -1;
                    byte[] output = PdfDrawingTests.PrintAndReadOutput(() => exitCode = Run("/filepath=\"" + path + "\" /printer=\"" +
                        new PrinterSettings().PrinterName + "\" /engine=" + engine + " /orientation=2", out processId));
                    Assert.Equal(0, exitCode);
                    using (PdfDocument printed = new PdfDocument(new MemoryStream(output)))
                        Assert.True(printed.Pages[0].Size.Width > printed.Pages[0].Size.Height, "engine " + engine);
                }
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void MissingFileExitsOneWithTheErrorFileWritten()
        {
            int processId;
            // A fresh GUID name in the temp folder cannot exist, so the program must fail with
            // exit code 1.
            Assert.Equal(1, Run("/filepath=\"" + Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".pdf") + "\" /printer=\"" + new PrinterSettings().PrinterName + "\" /engine=1", out processId));
            // The error file is named after the child's process id, which is why Run hands it
            // back. For example, id 4321 gives advpr_4321.err.
            string errorFile = Path.Combine(Path.GetTempPath(), "advpr_" + processId + ".err");
            try
            {
                Assert.NotEqual("", File.ReadAllText(errorFile));
            }
            finally
            {
                File.Delete(errorFile);
            }
        }
    }
}
