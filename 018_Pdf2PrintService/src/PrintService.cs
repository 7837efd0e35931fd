/*
 * Runs PDF printing as a Windows service. OnStart initializes App and the PdfPrint child-process
 * settings, then uses Test to check a mode value. If the check passes it starts App processing;
 * otherwise it schedules the service to stop itself. OnStop stops processing and then releases
 * App.
 */
using System;
using System.ServiceProcess;
using System.Threading;
using PrintServer.Core;
using ProcessingFramework;

namespace Pdf2PrintService
{
    public partial class PrintService : ServiceBase
    {
        public PrintService()
        {
            InitializeComponent();
        }

        private bool Test()
        {
            try
            {
                // Any failure to get or convert this value goes to the catch and counts as a
                // failed check.
                int mode = Convert.ToInt32(new m1.M1("2PP", 0, 4).V());
                // Only modes 2 and 3 pass, so 1 or 4, for example, returns false.
                if (mode == 2 || mode == 3)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                PrintServer.Core.EventLog.WriteError(ex);
                return false;
            }
        }

        protected override void OnStart(string[] args)
        {
            App.Init();
            PdfPrint.EnableChildProcessAdvPrinting = true;
            PdfPrint.StopChildProcesses();

            if (!Test())
            {
                PrintServer.Core.EventLog.WriteError("The PDF2Printer license is invalid. The service will stop.");
                ThreadSafeLog.WriteEntry("The PDF2Printer license is invalid. The service will stop.");
                // The stop runs on a separate thread so OnStart can return first and the stop
                // request comes after startup.
                Thread thr = new Thread(new ThreadStart(() =>
                        {
                            int tries = 100;
                            // The post-decrement runs the loop 101 times, from 100 down to 0,
                            // which waits about 10.1 seconds.
                            while (tries-- >= 0)
                            {
                                Thread.Sleep(100);
                            }
                            ServiceController ctl = new ServiceController(ServiceName);
                            ctl.Stop();
                        }));
                thr.Start();
                return;
            }

            App.StartProcessing();
        }

        protected override void OnStop()
        {
            // Processing stops before App.Done releases App.
            App.StopProcessing();
            App.Done(false);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.ServiceName = "Pdf2PrintSvc";
        }
    }
}
