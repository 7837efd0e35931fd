using System;
using System.Drawing.Printing;
using System.IO;
using System.Threading;

using Pdf2PrintService;
using PrintServer.Core;
using ProcessingFramework.Services;
using Xunit;
// 031 has a namespace App, which hides the server's class App from the using above.
using ServerApp = PrintServer.Core.App;

namespace Tests
{
    public class Pdf2PrintServiceTests
    {
        public Pdf2PrintServiceTests()
        {
            TestLicence.Use();
        }

        /// <summary>
        /// The service's job behind its licence check (the licence module refuses here): the calls OnStart makes
        /// after the check start the hot folder, a dropped PDF is printed to the CUPS-PDF printer, and after the
        /// service's OnStop a dropped file stays where it is.
        /// </summary>
        [Fact]
        public void ServicePrintsAPdfDroppedIntoItsInputFolderAndStops()
        {
            string path = AdvancedEngineTests.WritePdf(2);
            string root = Path.Combine(Path.GetTempPath(), "svc_" + Guid.NewGuid().ToString("N"));
            string hot = Path.Combine(root, "hot"), archive = Path.Combine(root, "archive"), error = Path.Combine(root, "error");
            foreach (string folder in new string[] { hot, archive, error })
                Directory.CreateDirectory(folder);
            try
            {
                using (StoppableService service = new StoppableService())
                {
                    ServerApp.Init();
                    ServerApp.Settings.ArchiveFolder = archive;
                    ServerApp.Settings.ErrorFolder = error;
                    ServerApp.Settings.PrintEngine = (int)PrintEngine.PrintAsImage;
                    ServerApp.Settings.NrCopies = 1;
                    ServerApp.Settings.PageRange = "";
                    ServerApp.Settings.Folders.Clear();
                    ServerApp.Settings.Folders.Add(new Folder { Name = "Test", Path = hot, PrintPrinterName = new PrinterSettings().PrinterName });
                    PdfPrint.EnableChildProcessAdvPrinting = true;
                    PdfPrint.StopChildProcesses();
                    ServerApp.StartProcessing();
                    try
                    {
                        int pages = AdvancedEngineTests.CountPrintedPages(() =>
                        {
                            File.Copy(path, Path.Combine(hot, "job.pdf"));
                            WaitFor(() => File.Exists(Path.Combine(archive, "job.pdf")));
                        });
                        Assert.Equal(2, pages);
                    }
                    finally
                    {
                        service.CallOnStop();
                    }
                    File.Copy(path, Path.Combine(hot, "late.pdf"));
                    Thread.Sleep(3000);
                    Assert.True(File.Exists(Path.Combine(hot, "late.pdf")));
                }
            }
            finally
            {
                File.Delete(path);
                Directory.Delete(root, true);
            }
        }

        /// <summary>
        /// The service as mono-service starts it (through ServiceStatusMon, as the control window does): it runs,
        /// logs the licence refusal, and is stopped through the pid in its lock file. A lock file left by a service
        /// that ended without its OnStop (as the refused service does after 10 s under Mono) blocks no start.
        /// </summary>
        [Fact]
        public void ServiceStartedWithMonoServiceLogsTheLicenceRefusalAndIsStopped()
        {
            int deadPid;
            using (System.Diagnostics.Process ended = System.Diagnostics.Process.Start("true"))
            {
                ended.WaitForExit();
                deadPid = ended.Id;
            }
            File.WriteAllText(Path.Combine(Path.GetTempPath(), "Pdf2PrintSvc.lock"), deadPid + "\n");
            ServiceStatusMon.SvcName = "Pdf2PrintSvc";
            ServiceStatusMon.Init();
            Assert.True(ServiceStatusMon.IsStopped);
            ServerApp.Init();
            string log = ServerApp.Settings.LogFilePath;
            long before = File.Exists(log) ? new FileInfo(log).Length : 0;
            Assert.True(ServiceStatusMon.StartService());
            try
            {
                Assert.True(ServiceStatusMon.IsStarted);
                Assert.False(ServiceStatusMon.IsStopped);
                WaitFor(() => File.Exists(log) && new FileInfo(log).Length > before);
                byte[] text = File.ReadAllBytes(log);
                Assert.Contains("license is invalid", System.Text.Encoding.UTF8.GetString(text, (int)before, text.Length - (int)before));
            }
            finally
            {
                Assert.True(ServiceStatusMon.StopService());
            }
            Assert.True(ServiceStatusMon.IsStopped);
            Assert.False(ServiceStatusMon.IsStarted);
        }

        static void WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 120 && !condition(); i++)
                Thread.Sleep(500);
        }

        /// <summary>
        /// Runs the service's OnStop, as the service control manager (or mono-service on SIGTERM) does.
        /// </summary>
        sealed class StoppableService : PrintService
        {
            public void CallOnStop()
            {
                OnStop();
            }
        }
    }
}
