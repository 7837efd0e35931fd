/*
 * Installer hook that, after uninstall, removes this plugin's ini file from the Plugins folder of
 * printers handled by the eDocPort driver. The uninstall handler gets a port object from
 * PortFactory, walks its printers by index and keeps those whose ini file exists. When more than
 * one printer qualifies, the user picks through SelectPrinters. The install handler does nothing,
 * and the static helpers build paths from the folder that GetInstallFolder returns for a printer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Configuration.Install;

using System.IO;

using System.Windows.Forms;
using System.Drawing.Printing;
using Microsoft.Win32;
using System.Management;
using eDocAutoPrint.Properties;
using eDocPort32;

namespace eDocAutoPrint
{
    [RunInstaller(true)]
    public class InstallerAutoPrint : Installer
    {
        private IContainer components;

        public static string pluginName = "eDocAutoPrint";
        public static string msgTitle = "eDoc Plugin AutoPrint";
        
        public InstallerAutoPrint()
        {
            InitializeComponent();
            // Both events are raised after the installer's own install or uninstall work has
            // finished.
            this.AfterInstall += new InstallEventHandler(InstallerAutoPrint_AfterInstall);
            this.AfterUninstall += new InstallEventHandler(InstallerAutoPrint_AfterUninstall);
        }

        void InstallerAutoPrint_AfterUninstall(object sender, InstallEventArgs e)
        {
            List<string> selPrinters = new List<string>();

            Type istype = Type.GetTypeFromCLSID(new Guid("34023581-E0C5-4605-B27E-8DDD5602342B"));
            eDocPort32.Port ePort = null;

            try
            {
                // A failure to create the port is swallowed here so that the null check below
                // reports it with a message box instead.
                ePort = PortFactory.Create();
            }
            catch { }


            if (ePort == null)
            {
                MessageBox.Show( ForeWnd.MessageOwner, "Invalid eDocPort driver!", Resources.messageBoxTitle);
                return;
            }

            try
            {

                short numPrinters = ePort.GetPrintersCount();
                if (numPrinters == 0)
                {
                    return;
                }
                List<string> prns = new List<string>();
                // The port numbers printers from 1: with 3 printers the loop asks for indices 1, 2
                // and 3.
                for (short j = 0; j < numPrinters; j++)
                {
                    string prtName = ePort.GetPrinterNameFromIndex((short)(j + 1));
                    if (File.Exists(GetIniPath(ePort, prtName)))
                        prns.Add(prtName);
                }

                if (prns.Count == 0)
                    return;

                if (prns.Count > 1)
                {
                    SelectPrinters sp = new SelectPrinters( new ForeWnd() );
                    sp.prnNames = prns.ToArray();
                    // If the dialog is not confirmed, selPrinters stays empty, so the indexing
                    // below throws and the empty catch ends the handler with no file deleted.
                    if (sp.ShowDialog() == DialogResult.OK)
                    {
                        selPrinters = sp.selNames;
                    }
                }
                else
                    selPrinters.Add(prns[0]);

                // Only the first selected printer's ini file is deleted.
                File.Delete(GetIniPath(ePort, selPrinters[0]));
            }
            catch 
            { 
            }
        }

        static string GetIniPath(eDocPort32.Port ePort, string prnName)
        {
            // The trailing backslash is trimmed so the join has one separator: "C:\P\" and "C:\P"
            // both give "C:\P\Plugins\eDocAutoPrint.ini".
            return ePort.GetInstallFolder(prnName).TrimEnd('\\') + "\\Plugins\\" + pluginName + ".ini";
        }

        static string GetExePath(eDocPort32.Port ePort, string prnName)
        {
            // This uses the same layout as GetIniPath plus one more folder named after the plugin,
            // which is created if it is missing and holds eDocAutoPrint.exe.
            string folder = ePort.GetInstallFolder(prnName).TrimEnd('\\') + "\\Plugins\\"+ pluginName;
            Directory.CreateDirectory( folder); // just in case

            return folder + "\\" + pluginName + ".exe";
        }


        string GetPath()
        {
            // CodeBase is a file URI, and LocalPath turns it into an ordinary file-system path of
            // the running assembly.
            Uri uriAssem = new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase);
            string path = uriAssem.LocalPath;
            return path;
        }

        void InstallerAutoPrint_AfterInstall(object sender, InstallEventArgs e)
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
        }
    }
}
