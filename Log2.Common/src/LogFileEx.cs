using System;
using System.Diagnostics;
using System.IO;

namespace Log2.Common
{
    /// <summary>
    /// The company's debug log: one text file a log name, in the temp folder, shared by the
    /// programs and services that start it (PdfLL, the PDF viewer control, the print server).
    /// </summary>
    public static class LogFileEx
    {
        static readonly object sync = new object();

        /// <summary>
        /// Starts the log named <paramref name="name"/> (file &lt;temp&gt;/&lt;name&gt;.log) and writes
        /// a start entry with the time, the process and its command line.
        /// </summary>
        public static void Init(string name)
        {
            lock (sync)
            {
                string fileName = Path.Combine(Path.GetTempPath(), name + ".log");
                // Shared so that several processes logging under one name don't lock each other out.
                using (Process p = Process.GetCurrentProcess())
                using (var writer = new StreamWriter(new FileStream(fileName, FileMode.Append, FileAccess.Write, FileShare.ReadWrite)))
                {
                    writer.WriteLine("{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2} started: {3}",
                        DateTime.Now, p.Id, p.ProcessName, Environment.CommandLine);
                }
            }
        }
    }
}
