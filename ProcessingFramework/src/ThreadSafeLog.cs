using System;
using System.IO;

namespace ProcessingFramework
{
    /// <summary>
    /// The log file shared by the threads of a processing service: each entry is appended under a
    /// lock, optionally headed by the time, the user name and the workstation name.
    /// </summary>
    public static class ThreadSafeLog
    {
        private static readonly object sync = new object();
        private static string logPath = "";

        public static bool WriteTimeStamp { get; set; }

        public static bool WriteUserName { get; set; }

        public static bool WriteWSName { get; set; }

        /// <summary>
        /// Sets the log file; entries written before this are dropped.
        /// </summary>
        public static void Init(string logPath)
        {
            lock (sync)
            {
                ThreadSafeLog.logPath = logPath;
            }
        }

        /// <summary>
        /// Writes an entry headed as WriteTimeStamp, WriteUserName and WriteWSName say.
        /// </summary>
        public static void WriteEntry(string text)
        {
            WriteEntry(text, WriteTimeStamp, WriteUserName, WriteWSName);
        }

        /// <summary>
        /// Writes an entry headed by the time, the user name and the workstation name as asked.
        /// A log that cannot be written is skipped: logging never stops the processing.
        /// </summary>
        public static void WriteEntry(string text, bool timeStamp, bool userName, bool wsName)
        {
            lock (sync)
            {
                if (string.IsNullOrEmpty(logPath))
                    return;
                try
                {
                    string head = "";
                    if (timeStamp)
                        head += DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " ";
                    if (userName)
                        head += Environment.UserName + " ";
                    if (wsName)
                        head += Environment.MachineName + " ";
                    File.AppendAllText(logPath, head + text + Environment.NewLine);
                }
                catch
                {
                }
            }
        }
    }
}
