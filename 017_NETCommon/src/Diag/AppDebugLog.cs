using System;
using System.Globalization;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Reflection;

namespace NETCommon.Diag
{
    /// <summary>
    /// Provides debug log entry.
    /// </summary>
    public class DebugLogEntry
    {
        /// <summary>
        /// Time is taken when the entry is created, not when the background thread writes it.
        /// </summary>
        private DateTime time = DateTime.Now;
        private string message = "";
        private Exception ex = null;

        private string memStatus = "";

        /// <summary>
        /// Takes a snapshot of memory at creation time. If it fails, the memory text stays empty
        /// and the entry is still created.
        /// </summary>
        public DebugLogEntry()
        {
            try
            {
                MEMORYSTATUSEX ms = SystemDiagnostics.GetMemoryStatus();
                // All values are in KB, for example 8589934592 bytes of total physical memory is
                // shown as 8388608 KB.
                memStatus = String.Format("Usage: {0}%.\r\nWorking set: {1} KB.\r\nAvail: {2} KB.\r\nTotal: {3} KB",
                ms.dwMemoryLoad, Environment.WorkingSet / 1024, ms.ullAvailPhys / 1024, ms.ullTotalPhys / 1024);
            }
            catch
            {

            }
        }

        /// <summary>
        /// Constructs instance of DebugLogEntry.
        /// </summary>
        /// <param name="message">Debug message.</param>
        /// <param name="ex">Exception instance.</param>
        public DebugLogEntry(string message, Exception ex)
            : this()
        {
            this.message = message;
            this.ex = ex;
        }

        /// <summary>
        /// Constructs instance of DebugLogEntry.
        /// </summary>
        public DebugLogEntry(string message)
            : this(message, null)
        {
        }

        /// <summary>
        /// Constructs instance of DebugLogEntry.
        /// </summary>
        public DebugLogEntry(Exception ex)
            : this("", ex)
        {
        }

        /// <summary>
        /// Gets date and time of log entry creation.
        /// </summary>
        public DateTime Time
        {
            get { return time; }
        }

        /// <summary>
        /// Gets message of log entry.
        /// </summary>
        public string Message
        {
            get { return message; }
            set { message = value; }
        }

        /// <summary>
        /// Gets exception instance of log entry.
        /// </summary>
        public Exception Exception
        {
            get { return ex; }
            set { ex = value; }
        }

        /// <summary>
        /// Gets entry as string.
        /// </summary>
        public override string ToString()
        {
            // The timestamp uses the invariant culture, so the log format does not change with the
            // machine locale.
            string s = time.ToString("yyyy/MM/dd HH:mm:ss",
                System.Globalization.CultureInfo.InvariantCulture);
            s += "".PadRight(80, '-') + "\r\n";
            // A null message throws here, because only the constructors pass an empty string when
            // no message is given.
            s += "Message: " + message.Trim().Trim('\r', '\n') + "\r\n";
            if (ex != null)
            {
                s += "Exception: ";
                // Walks the InnerException chain so every nested message is written, one per line.
                // Only the outermost exception's stack trace is written.
                for (Exception e = ex; e != null; e = e.InnerException)
                {
                    s += e.Message + "\r\n";
                }

                s += "Stack trace: " + ex.StackTrace + "\r\n";
            }

            s += "Memory: " + memStatus + "\r\n";

            s += "\r\n";
            return s;
        }
    }

    /// <summary>
    /// Provides support for writing debug log entries into log file.
    /// Log file path is constructed from program directory and name
    /// of running program. App_debug.log file is written to program
    /// directory.
    /// </summary>
    public class AppDebugLog
    {
        /// <summary>
        /// Writes log entries on a single background thread. Callers only enqueue, so logging never
        /// blocks them on file I/O.
        /// </summary>
        private static string logFilePath;
        private static Queue<DebugLogEntry> queue;
        private static Thread th;
        private static bool enabled;

        static AppDebugLog()
        {
            enabled = false;

            // GetEntryAssembly returns null when there is no managed entry point, and then this
            // static constructor throws.
            Assembly a = Assembly.GetEntryAssembly();
            AssemblyName fv = a.GetName();
            Uri codeBase = new Uri(fv.CodeBase);
            string localPath = codeBase.LocalPath;
            string fileName = Path.GetFileNameWithoutExtension(localPath);
            localPath = Path.GetDirectoryName(localPath);
            // For example C:\App\tool.exe logs to C:\App\tool_debug.log.
            logFilePath = Path.Combine(localPath, fileName+"_debug.log");
            queue = new Queue<DebugLogEntry>();

            th = new Thread(new ThreadStart(LogWriter));
            th.IsBackground = true;            
        }

        /// <summary>
        /// Enabled debug log.
        /// </summary>
        public static void Enable()
        {
            if (enabled)
                return;
            enabled = true;
            // A thread cannot be started twice, so a thread that has already run is replaced
            // before Start.
            if ((th.ThreadState & ThreadState.Unstarted) == 0)
            {
                th = new Thread(new ThreadStart(LogWriter));
                th.IsBackground = true;
            }
            th.Start();
        }

        /// <summary>
        /// Disables debug log.
        /// </summary>
        public static void Disable()
        {
            if (!enabled)
                return;

            enabled = false;
            try
            {
                // Abort can stop the writer while entries are still queued. Those entries stay in
                // the queue until the log is enabled again.
                th.Abort();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Gets if debug log is enabled.
        /// </summary>
        public static bool Enabled
        {
            get { return enabled; }
        }

        private static void LogWriter() 
        {
            while (true)
            {
                try
                {
                    // The lock is held while writing to the file, so callers that enqueue wait for
                    // the whole batch to be written.
                    lock (queue)
                    {
                        while (queue.Count > 0)
                        {
                            DebugLogEntry dle = queue.Dequeue();
                            // If the write throws, the entry has already been dequeued and is
                            // lost. The rest of the queue is retried after the pause.
                            File.AppendAllText(logFilePath, dle.ToString());
                        }
                    }
                }
                catch
                {
                }
                finally
                {
                    Thread.Sleep(500);
                }
            }
        }

        private static void Enqueue(DebugLogEntry dle)
        {
            // Entries appended while the log is disabled are dropped, not stored.
            if (!enabled)
                return;

            lock (queue)
            {
                queue.Enqueue(dle);
            }
        }

        /// <summary>
        /// Adds new debug log entry.
        /// </summary>
        /// <param name="message">Log text message.</param>
        /// <param name="ex">Exception structure instance.</param>
        public static void Append(string message, Exception ex)
        {
            Enqueue(new DebugLogEntry(message, ex));
        }

        /// <summary>
        /// Adds a new debug log entry.
        /// </summary>
        public static void Append(string message)
        {
            Enqueue(new DebugLogEntry(message));
        }

        /// <summary>
        /// Adds a new debug log entry.
        /// </summary>
        /// <param name="ex">Exception to log.</param>
        public static void Append(Exception ex)
        {
            Enqueue(new DebugLogEntry(ex));
        }

        /// <summary>
        /// Adds a new debug log entry.
        /// </summary>
        /// <param name="format">Format string.</param>
        /// <param name="args">Array of arguments.</param>
        public static void Append(string format, params object[] args)
        {
            // The params overload catches calls such as Append("x {0}", y). A plain Append("text")
            // binds to the string overload, which does not run String.Format, so braces in it are
            // safe.
            Enqueue(new DebugLogEntry(String.Format(format, args)));
        }

        /// <summary>
        /// Adds a new debug log entry.
        /// </summary>
        /// <param name="ex">Exception instance.</param>
        /// <param name="format">Format string.</param>
        /// <param name="args">Array of arguments.</param>
        public static void Append(Exception ex, string format, params object[] args)
        {
            Enqueue(new DebugLogEntry(String.Format(format, args), ex));
        }

        /// <summary>
        /// Logs the specified debug log entry.
        /// </summary>
        public static void Append(DebugLogEntry dle)
        {
            Enqueue(dle);
        }
    }
}
