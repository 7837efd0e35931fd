/*
 * Runs a folder-watching PDF print service. Init loads the XML settings from the common
 * application data folder, fills in any missing archive, error, log and watched folders, and sets
 * up the log and the event source. StartProcessing builds one FolderMonitor per configured folder
 * and hands each reported file to ProcessingFunction. There, a PDF in a folder root, or a control
 * file (.pcf) in a subfolder listing several PDFs with per-file options, is printed through
 * PdfPrint and then moved or deleted. Printer names are checked against a case-insensitive table
 * that GetInstalledPrinters fills, so that table needs entries before files arrive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Drawing;
using System.Drawing.Printing;
using ProcessingFramework;
using System.Diagnostics;
using NETCommon;
using NETCommon.Shell;

namespace PrintServer.Core
{
    public class App
    {
        /// <summary>
        /// Init sets this so that SaveSettings writes back to the same file. It stays empty, and
        /// SaveSettings does nothing, until Init has run.
        /// </summary>
        private static string configFilePath = "";

        /// <summary>
        /// Shared by every method here; it is null until Init creates and loads it.
        /// </summary>
        public static AppSettings Settings
        {
            get;
            private set;
        }

        /// <summary>
        /// Settings are loaded before the path is recorded, so if Load throws, configFilePath stays
        /// empty and later saves are skipped. The event source name matches AppSettings.AppName,
        /// and the log name is empty.
        /// </summary>
        private static void Init(string configPath)
        {
            Settings = new AppSettings();
            Settings.Load(configPath);
            configFilePath = configPath;
            EventLog.Init("PDF2Printer", "");
        }

        /// <summary>
        /// The config file is &lt;common app data&gt;\PDF2Printer\config.xml, and its folder is
        /// created first so a later save has somewhere to write. CreateDefaultFolders must run
        /// after Init(path) because it reads and patches the loaded Settings.
        /// </summary>
        public static void Init()
        {
            string fPath = NETCommon.Shell.Folders.GetCommonAppDataFolder();
            fPath = Path.Combine(fPath, "PDF2Printer");
            NETCommon.Shell.FileName.SafeCreateFolder(fPath);
            fPath = Path.Combine(fPath, "config.xml");
            Init(fPath);
            CreateDefaultFolders();
        }

        /// <summary>
        /// An archive or error folder that is unset or missing on disk is replaced with a subfolder
        /// of the application data folder. A log path that is unset, or whose file does not exist
        /// yet, is replaced with log.txt there, and the log is then started on that path. These
        /// changes are made in memory and reach disk only when SaveSettings runs.
        /// </summary>
        private static void CreateDefaultFolders()
        {
            string fPath = NETCommon.Shell.Folders.GetCommonAppDataFolder();
            fPath = Path.Combine(fPath, AppSettings.AppName);

            if (string.IsNullOrEmpty(Settings.ArchiveFolder) || !NETCommon.Shell.FileName.SafeFolderExists(Settings.ArchiveFolder))
            {
                Settings.ArchiveFolder = Path.Combine(fPath, "Archive");
                NETCommon.Shell.FileName.SafeCreateFolder(Settings.ArchiveFolder);
            }

            if (string.IsNullOrEmpty(Settings.ErrorFolder) || !NETCommon.Shell.FileName.SafeFolderExists(Settings.ErrorFolder))
            {
                Settings.ErrorFolder = Path.Combine(fPath, "Error");
                NETCommon.Shell.FileName.SafeCreateFolder(Settings.ErrorFolder);
            }

            if (string.IsNullOrEmpty(Settings.LogFilePath) || !NETCommon.Shell.FileName.SafeFileExists(Settings.LogFilePath))
            {
                Settings.LogFilePath = Path.Combine(fPath, "log.txt");
            }

            // The log options are set before ThreadSafeLog.Init, which takes the final log path.
            ThreadSafeLog.WriteTimeStamp = true;
            ThreadSafeLog.WriteUserName = false;
            ThreadSafeLog.WriteWSName = false;
            ThreadSafeLog.Init(Settings.LogFilePath);

            // With no folders configured, a single Default folder is created and aimed at the
            // default printer. That lookup is wrapped, so a failure leaves the printer name empty,
            // and ProcessingFunction later rejects an empty name.
            if (Settings.Folders.Count == 0)
            {
                string folderDefault = Path.Combine(fPath, "Default");
                NETCommon.Shell.FileName.SafeCreateFolder(folderDefault);
                Folder fo = new Folder
                {
                    Name = "Default",
                    Subfolders = false,
                    Path = folderDefault
                };

                try
                {
                    if (string.IsNullOrEmpty(fo.PrintPrinterName))
                    {
                        fo.PrintPrinterName = PdfPrint.GetDefaultPrinterName();
                    }
                }
                catch { }


                Settings.Folders.Add(fo);
            }
            else
            {
                // Otherwise the first configured folder is forced to include subfolders and, if it
                // has no printer, is given the default one. Here a failing lookup is not caught
                // and propagates out of Init.
                Settings.Folders[0].Subfolders = true;
                if (string.IsNullOrEmpty(Settings.Folders[0].PrintPrinterName))
                {
                    Settings.Folders[0].PrintPrinterName = PdfPrint.GetDefaultPrinterName();
                }
            }
        }




        /// <summary>
        /// Only persists settings; stopping the processing is the separate StopProcessing call.
        /// </summary>
        public static void Done(bool saveSettings)
        {
            if (saveSettings)
                SaveSettings();
        }

        public static void SaveSettings()
        {
            // Saving is skipped before Init has set a path or created Settings.
            if (!string.IsNullOrEmpty(configFilePath) && Settings != null)
            {
                Settings.Save(configFilePath);
            }
        }

        /// <summary>
        /// Non-null while a processing session runs. StartProcessing checks it to refuse a second
        /// start, and StopProcessing clears it.
        /// </summary>
        private static ParallelProcessing paralell = null;

        /// <summary>
        /// Called for each file the monitors report, and sorted by extension and position. A .pdf
        /// in the watched root is printed alone, using the folder's printer and the global
        /// settings. A .pcf in a subfolder is read as a list of PDFs to print, and a .pcf in the
        /// root is deleted unread. A .pdf below the root is left alone, so the PDFs a control file
        /// names are not printed on their own. Any exception is logged and ends the call.
        /// </summary>
        private static void ProcessingFunction(FolderMonitor monitoredFolder, String filePath)
        {
            try {

                bool pcf = Path.GetExtension(filePath).ToLower().TrimStart('.') == "pcf";
                bool fileInRoot = monitoredFolder.IsFileInRoot(filePath);

                if (pcf && fileInRoot)
                {
                    FileName.SafeDeleteFile(filePath);
                    return;
                }

                if (!pcf && !fileInRoot)
                {
                    return;
                }


                string controlFile = "";
                string logFile = "";

                Folder fo = monitoredFolder.Data as Folder;
                // The folder's printer must appear in _installedPrinters, which only
                // GetInstalledPrinters fills. Otherwise a configuration message is logged and the
                // file stays where it is.
                if( string.IsNullOrEmpty(fo.PrintPrinterName) || !_installedPrinters.ContainsKey(fo.PrintPrinterName) )
                {
                    ThreadSafeLog.WriteEntry(Resource.config);
                    return;
                }

                string[] inputFiles;
                string[] printerNames;

                // These lists hold per-line options from a control file and stay index-aligned
                // with inputFiles. Each accepted line appends exactly one entry to every list, and
                // a rejected line appends none.
                List<int> copis = new List<int>();
                List<Tuple<int, string>> papTray = new List<Tuple<int,string>>();
                List<bool> gray = new List<bool>();
                List<string> range = new List<string>();
                

                if (pcf)
                {
                    controlFile = filePath;
                    ThreadSafeLog.WriteEntry(Resource.control + ": " + controlFile);
                    string[] lines = File.ReadAllLines(filePath);
                    List<string> lInput = new List<string>();
                    List<string> lPrinter = new List<string>();


                    for (int i = 0; i < lines.Length; i++)
                    {
                        // Each line is tab-separated as file, printer, tray as kind:name, copies,
                        // grayscale, page range, and trailing columns may be left out. Example:
                        // "a.pdf\tPrinterA\t7:Tray 2\t3\tyes\t1-4" gives <control dir>\a.pdf on
                        // PrinterA, tray kind 7 named "Tray 2", 3 copies, grayscale, pages "1-4".
                        string[] items = lines[i].Split('\t');
                        if (items.Length == 0 || string.IsNullOrWhiteSpace(items[0]))
                            continue;

                        string controlDir = Path.GetDirectoryName(filePath);
                        // Listed names are relative to the control file's folder. An entry that
                        // resolves outside that folder, such as "..\x.pdf", is logged and skipped.
                        string listedFile = Path.Combine(controlDir, items[0]);
                        if (!IsPathInsideFolder(listedFile, controlDir))
                        {
                            ThreadSafeLog.WriteEntry(Resource.file + ": " + items[0]);
                            continue;
                        }

                        lInput.Add(listedFile);
                        if (items.Length > 1)
                        {
                            // An empty or uninstalled printer name falls back to the folder's
                            // printer.
                            if (string.IsNullOrEmpty(items[1]) || !_installedPrinters.ContainsKey(items[1]))
                                lPrinter.Add(fo.PrintPrinterName);
                            else
                                lPrinter.Add(items[1]);

                        }
                        else
                        {
                            lPrinter.Add(fo.PrintPrinterName);
                        }

                        if (items.Length > 2)
                        {
                            try
                            {
                                // The tray must be exactly "kind:name" with an integer kind.
                                // Anything else, including a name with a further colon, falls back
                                // to the global paper source.
                                string[] inp = items[2].Split(':');
                                if (inp.Length == 2)
                                {
                                    papTray.Add(new Tuple<int, string>(int.Parse(inp[0]), inp[1]));
                                }
                                else
                                {
                                    papTray.Add(new Tuple<int, string>(Settings.PaperSourceKind, Settings.PaperSourceName)); 
                                }

                            }
                            catch
                            {
                                papTray.Add(new Tuple<int, string>(Settings.PaperSourceKind, Settings.PaperSourceName)); 
                            }
                            
                        }
                        else
                        {
                            papTray.Add(new Tuple<int, string>(Settings.PaperSourceKind, Settings.PaperSourceName));                            
                        }

                        if (items.Length > 3)
                        {
                            int c = 0;
                            try
                            {
                                // Only counts from 1 to 255 are kept. A missing, non-numeric or
                                // out-of-range value is stored as 0, and PdfPrint receives that 0
                                // for the line rather than Settings.NrCopies.
                                if (int.TryParse(items[3], out c) && c >= 1 && c <= 255)
                                {
                                    copis.Add(c);
                                }
                                else
                                {
                                    copis.Add(0);
                                }
                            }
                            catch
                            {
                                copis.Add(0);
                            }
                        }
                        else
                        {
                            copis.Add(0);
                        }

                        if (items.Length > 4)
                        {
                            // Only "true" or "yes", in any letter case, turn grayscale on.
                            if (items[4].ToLower() == "true" ||
                                items[4].ToLower() == "yes")
                            {
                                gray.Add(true);
                            }
                            else
                            {
                                gray.Add(false);
                            }
                        }
                        else
                        {
                            gray.Add(false);
                        }

                        if (items.Length > 5)
                        {
                            // The range text is passed on unchanged; an empty string is used when
                            // the column is absent.
                            range.Add(items[5]);
                        }
                        else
                        {
                            range.Add("");
                        }
                    }

                    inputFiles = lInput.ToArray();
                    printerNames = lPrinter.ToArray();
                }
                else
                {
                    // A plain PDF leaves the option lists empty, so every option below falls back
                    // to the global settings.
                    inputFiles = new string[] { filePath };
                    printerNames = new string[] { fo.PrintPrinterName };
                }

                for (int i2 = 0; i2 < inputFiles.Length; i2++)
                {
                    string inputFile = inputFiles[i2];
                    string printerName = printerNames[i2];

                    StringBuilder sb = new StringBuilder();
                    sb.AppendLine(Resource.file + ": " + inputFile);
                    sb.AppendLine(Resource.printer + ": " + printerName);

                    sb.AppendLine("Engine: " + Settings.PrintEngine.ToString());
                    // PdfPrint's resolution cap and timeout are static values, set from Settings
                    // before each print.
                    PdfPrint.MaxResolutionDPI = new System.Drawing.Size(Settings.MaxDPI, Settings.MaxDPI);
                    PdfPrint.TimeoutSec = Settings.Timeout; 

                    PrintEngine engine = (PrintEngine)Settings.PrintEngine;

                    int papeTray = Settings.PaperSourceKind;
                    string papeTrayName = Settings.PaperSourceName;
                    try
                    {
                        // The index checks fall back to the global value when a list has no entry
                        // for this file, which is the plain-PDF case.
                        if (i2 >= 0 && i2 < papTray.Count)
                        {
                            papeTray = papTray[i2].Item1;
                            papeTrayName = papTray[i2].Item2;
                        }

                    }
                    catch
                    {
                        papeTray = Settings.PaperSourceKind;
                        papeTrayName = Settings.PaperSourceName; 
                    }

                    int nC = Settings.NrCopies;
                    try
                    {
                        if (i2 >= 0 && i2 < copis.Count)
                        {
                            nC = copis[i2];
                        }

                    }
                    catch
                    {
                        nC = Settings.NrCopies;
                    }


                    bool nG = Settings.GrayscalePrinting;
                    if (i2 >= 0 && i2 < gray.Count)
                    {
                        nG = gray[i2];
                    }

                    string nR = Settings.PageRange;
                    try
                    {
                        if (i2 >= 0 && i2 < range.Count)
                            nR = range[i2]; 
                        else
                        {
                            nR = Settings.PageRange; 
                        }

                    }
                    catch
                    {
                        nR = Settings.PageRange;
                    }

                    // logFile is returned by PdfPrint and written after "Error:" in the report
                    // when printing fails.
                    bool result = PdfPrint.PrintDocument(inputFile,
                            printerName,
                            engine,
                            (PaperOrientation)Settings.Orientation,
                            Settings.Scale,
                            (PrintMode)Settings.PrintMode,

                            false,
                            nC,
                            papeTray,
                            papeTrayName,
                            null,
                            nG,
                            "",
                            nR,
                            out logFile);


                    string fileName = Path.GetFileName(inputFile);
                    if (result)
                    {
                        sb.AppendLine(Resource.success);
                        // SuccessAction 0 moves the file to the archive folder under a unique
                        // name, and any other value deletes it. Whether the move or delete worked
                        // is only recorded in the report.
                        if (fo.SuccessAction == 0)
                        {
                            string destName = Path.Combine(Settings.ArchiveFolder, fileName);
                            destName = FileName.GetUniquePath(destName, 1000);
                            if (FileName.SafeMoveFile(inputFile, destName))
                            {
                                sb.AppendLine(Resource.moved + ": " + destName);
                            }
                            else
                            {
                                sb.AppendLine(Resource.moveErr + ": " + destName);
                            }
                        }
                        else
                        {
                            if (!FileName.SafeDeleteFile(inputFile))
                                sb.AppendLine(Resource.deleteErr + ": " + inputFile);
                            else
                                sb.AppendLine(Resource.deleted + ": " + inputFile);
                            
                        }
                    }
                    else
                    {
                        sb.AppendLine("Status: Error");
                        sb.AppendLine("Error: " + logFile);

                        // ErrorAction follows the same rule, using the error folder.
                        if (fo.ErrorAction == 0)
                        {
                            string destName = Path.Combine(Settings.ErrorFolder, fileName);
                            destName = FileName.GetUniquePath(destName, 1000);
                            if (FileName.SafeMoveFile(inputFile, destName))
                            {
                                sb.AppendLine(Resource.fileErr + ": " + destName);
                            }
                            else
                            {
                                sb.AppendLine(Resource.moveErrFail + ": " + destName);
                            }
                        }
                        else
                        {
                            if (!FileName.SafeDeleteFile(inputFile))
                                sb.AppendLine(Resource.delInpFail + ": " + inputFile);
                            else
                                sb.AppendLine(Resource.delInp + ": " + inputFile);
                        }
                    }

                    // The per-file report is built in every case but written only when the ViewLog
                    // setting is on.
                    if (Settings.WriteLog)
                    {
                        ThreadSafeLog.WriteEntry(sb.ToString(), true, true, true);
                    }



                }

                // After every listed file is handled, the control file is deleted. For a control
                // file in a subfolder, that subfolder is also passed to SafeDeleteFolder. For a
                // plain PDF, controlFile is empty.
                FileName.SafeDeleteFile(controlFile);
                if (pcf && !fileInRoot && !string.IsNullOrEmpty(controlFile))
                {
                    FileName.SafeDeleteFolder(Path.GetDirectoryName(controlFile), false);
                }

            }
            catch(Exception x)
            {
                ThreadSafeLog.WriteEntry(x.GetType().ToString() + ":" + Utils.GetExceptionMessage(x));
            }
        }

        /// <summary>
        /// Both paths are resolved, and the file path must start with the folder path plus a
        /// separator, ignoring case. The added separator keeps a sibling such as C:\in2 from
        /// matching C:\in. Any exception during path resolution counts as outside.
        /// </summary>
        private static bool IsPathInsideFolder(string path, string folder)
        {
            try
            {
                string fullPath = Path.GetFullPath(path);
                string root = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                return fullPath.StartsWith(root, StringComparison.OrdinalIgnoreCase);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Maps printer names case-insensitively. ProcessingFunction uses it to accept or reject a
        /// printer name, and it is rebuilt on every GetInstalledPrinters call.
        /// </summary>
        private static Dictionary<string, string> _installedPrinters = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);

        /// <summary>
        /// Returns one line per installed printer as "name\tmachine\tkind:source|kind:source", e.g.
        /// "PrinterA\tPC1\t7:Auto|15:Tray 1", and records each name in _installedPrinters. If
        /// reading a printer's paper sources fails, its line holds only name and machine. If
        /// enumeration fails, an empty array is returned and the table keeps the names added before
        /// the failure.
        /// </summary>
        public static string[] GetInstalledPrinters()
        {
            try
            {
                _installedPrinters.Clear();

                List<string> list = new List<string>();
                string machineName = Environment.MachineName;
                foreach (string p in PrinterSettings.InstalledPrinters)
                {
                    string line = p + "\t" + machineName;
                    try
                    {

                        string papSrc = "";
                        PrinterSettings p2 = new PrinterSettings { PrinterName = p };
                        foreach (PaperSource ps in p2.PaperSources)
                        {
                            papSrc += ps.RawKind.ToString() + ":" + ps.SourceName + "|";
                        }
                        // Removes the separator left after the last source.
                        papSrc = papSrc.Trim('|');
                        line += "\t" + papSrc;

                    }
                    catch
                    {

                    }

                    list.Add(line);

                    _installedPrinters[p] = p;

                }

                return list.ToArray();
            }
            catch
            {
                return new string[0];
            }


        }


        /// <summary>
        /// Writes the printer lines to printers.pnames in the folder, creating the folder if
        /// needed; any failure is swallowed.
        /// </summary>
        public static void WriteInstalledPrintersToFolder(string folder, string[] installedPrinters)
        {
            try
            {
                if (!Directory.Exists(folder))
                {
                    Directory.CreateDirectory(folder);
                }

                File.WriteAllLines(Path.Combine(folder, "printers.pnames"), installedPrinters);
            }
            catch { }
        }


        // Start processing
        public static void StartProcessing()
        {
            // A second call while a session is running does nothing.
            if (paralell != null)
                return;

            paralell = new ParallelProcessing();

            List<FolderMonitor> list = new List<FolderMonitor>();
            foreach (Folder o in Settings.Folders)
            {
                // Every monitor watches subfolders for .pdf and .pcf regardless of the folder's
                // own Subfolders flag. Its Data carries the Folder that ProcessingFunction reads.
                FolderMonitor f = new FolderMonitor
                {
                    RootFolder = o.Path,
                    Data = o,
                    Extensions = new string[] { "pdf", "pcf" },
                    Subfolders = true
                };

                list.Add(f);
            }

            // The printer table is built here, before monitoring starts, only when
            // CreatePrintersListAtStart is set. Otherwise _installedPrinters stays empty unless
            // GetInstalledPrinters was called, and every file is rejected.
            if( Settings.CreatePrintersListAtStart )
            {
                CreatePrintersList();
            }

            paralell.MonitoredFolders = list.ToArray();

            // Set to one thread. ProcessingFunction writes the static PdfPrint options for each
            // file.
            paralell.MaxThreads = 1;
            paralell.ProcessingFunction = ProcessingFunction;

            paralell.Start();

            
        }

        /// <summary>
        /// Refreshes the installed-printer table and, when CreatePrintersListAtStart is set, writes
        /// the list into each watched folder. The table is refreshed even when the flag is off.
        /// </summary>
        public static void CreatePrintersList()
        {
            string[] installedPrinters = GetInstalledPrinters();
            foreach (Folder o in Settings.Folders)
            {

                if (Settings.CreatePrintersListAtStart)
                {
                    WriteInstalledPrintersToFolder(o.Path, installedPrinters);
                }
            }

        }

        // stop processing
        public static void StopProcessing()
        {
            // The reference is cleared even if Stop throws, so StartProcessing can run again.
            try
            {
                if (paralell != null)
                    paralell.Stop(10);
            }
            finally
            {
                paralell = null;
            }
        }
    }

    /// <summary>
    /// A static wrapper over System.Diagnostics.EventLog, which this class name hides; that is why
    /// the calls are fully qualified. Writes are skipped until Init has set Source, and every
    /// failure is swallowed.
    /// </summary>
    public static class EventLog
    {
        public static string Source
        {
            get;
            private set;
        }

        public static string LogName
        {
            get;
            private set;
        }

        public static void Init(string sourceAppName, string logNameCompany)
        {
            try
            {
                // Source is assigned before the existence check, so later writes are still
                // attempted if creating the source fails.
                Source = sourceAppName;
                LogName = logNameCompany;

                if (!System.Diagnostics.EventLog.SourceExists(sourceAppName))
                {
                    System.Diagnostics.EventLog.CreateEventSource(Source, LogName);
                }
            }
            catch { }
        }

        public static void WriteInfo(string message)
        {
            try
            {
                if (!string.IsNullOrEmpty(Source))
                {
                    System.Diagnostics.EventLog.WriteEntry(Source, message, System.Diagnostics.EventLogEntryType.Information);
                }
            }
            catch { }
        }

        public static void WriteWarning(string message)
        {
            try
            {
                if (!string.IsNullOrEmpty(Source))
                {
                    System.Diagnostics.EventLog.WriteEntry(Source, message, System.Diagnostics.EventLogEntryType.Warning);
                }
            }
            catch { }
        }

        public static void WriteError(string message)
        {
            try
            {
                if (!string.IsNullOrEmpty(Source))
                {
                    System.Diagnostics.EventLog.WriteEntry(Source, message, System.Diagnostics.EventLogEntryType.Error);
                }
            }
            catch { }
        }
        /// <summary>
        /// Builds text from the message and stack trace of the exception and then of each inner
        /// exception in turn, outermost first.
        /// </summary>
        private static string GetExceptionMessage(Exception ex)
        {
            string msg = "";
            while (ex != null)
            {
                msg += ex.Message + "\r\n";
                msg += ex.StackTrace + "\r\n";
                ex = ex.InnerException;
            }
            return msg;
        }

        /// <summary>
        /// A non-empty message goes on its own line before the exception chain.
        /// </summary>
        public static void WriteError(string message, Exception ex)
        {
            try
            {
                if (!string.IsNullOrEmpty(Source))
                {
                    string txt = message;
                    if (!string.IsNullOrEmpty(txt))
                        txt += "\r\n";
                    txt += GetExceptionMessage(ex);
                    System.Diagnostics.EventLog.WriteEntry(Source, txt, System.Diagnostics.EventLogEntryType.Error);
                }
            }
            catch { }
        }

        public static void WriteError(Exception ex)
        {
            try
            {
                WriteError("", ex);
            }
            catch { }
        }
    }
}
