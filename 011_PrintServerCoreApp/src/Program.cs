/*
 * Runs as a one-shot print process that reads print options from the command line, passes them to
 * PdfPrint.PrintDocument and reports the outcome through the exit code. The code returns 0 on
 * success, 1 when the print call returns false and 2 when an exception escapes. In both failure
 * cases it also tries to write the message to a temp file named after the process id.
 */
using System;
using System.Windows.Forms;
using PrintServer.Core;
using System.Diagnostics;
using System.IO;

using NETCommon.App;

namespace PrintServer.Core.App {
  static class Program {
    /// <summary>
    /// The main entry point for the application.
    /// </summary>
    [STAThread]
    static int Main(string[] args) {
      // Temporary error output file
      Process proc = null;
      string procErrFile = "";
      try {
        proc = Process.GetCurrentProcess();
        // The name embeds the process id, e.g. advpr_4120.err for process 4120, so a caller that
        // knows the child's id can find its error file.
        procErrFile = Path.Combine(Path.GetTempPath(), string.Format("advpr_{0}.err", proc.Id));
        Application.EnableVisualStyles();
        Application.SetCompatibleTextRenderingDefault(false);

        CommandLine cmd = new CommandLine(args);
        string filepath = cmd.GetString("filepath", "");
        string printer = cmd.GetString("printer", "");
        PrintMode mode = (PrintMode)cmd.GetInt32("mode", 1);

        PrintEngine engine = (PrintEngine)cmd.GetInt32("engine", (int)PrintEngine.AdvancedPrinting);
        bool preview = cmd.GetBool("preview", false);
        PaperOrientation orientation = (PaperOrientation)cmd.GetInt32("orientation", (int)PaperOrientation.portrait);
        int scale = cmd.GetInt32("scale", 100);
        int copies = cmd.GetInt32("copies", 1);
        int paperSourceKind = cmd.GetInt32("papersourcekind", -1);
        string paperSourceName = cmd.GetString("papersourcename", "");
        bool grayscale = cmd.GetBool("grayscale", false);

        string jobName = cmd.GetString("jobname", "");
        string pageRange = cmd.GetString("pagerange", ""); // i.e.: 1-3,5,10
        // Execute print operation
        string errorMessage = null;
        // The null argument is passed positionally between paperSourceName and grayscale, so
        // reordering parameters here must match PrintDocument's signature.
        if (!PdfPrint.PrintDocument(
          filepath, printer, engine, orientation, scale, mode, preview, copies, 
          paperSourceKind, paperSourceName, null, grayscale, jobName, pageRange, 
          out errorMessage)) {
          // Best-effort: write error to temp file
          try {
            File.WriteAllText(procErrFile, errorMessage);
          } catch { }
          return 1;
        }
        return 0;
      } catch (Exception ex) {
        // Best-effort: write exception details to the temp file
        try {
          // If the exception came before procErrFile was set, it is still empty and nothing is
          // written.
          if (!string.IsNullOrEmpty(procErrFile)) File.WriteAllText(procErrFile, ex.Message);
        } catch { }
        return 2;
      }
    }
  }
}
