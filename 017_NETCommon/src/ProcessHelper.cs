using System.Diagnostics;

namespace NETCommon
{
    /// <summary>
    /// The ProcessHelper class provides extensions to the .NET 2.0 Process class to make proper 
    /// handling of shutting down processes and releasing system resources
    /// </summary>
    public static class ProcessHelper
    {
        /// <summary>
        /// Kills a process
        /// </summary>
        /// <param name="friendlyName">Name of the application, such as notepad</param>
        public static void KillProcess(string friendlyName)
        {
            try
            {
                // Takes the name without ".exe"; every process with that name is killed, not only
                // the first.
                Process[] procs = Process.GetProcessesByName(friendlyName);

                foreach (Process p in procs)
                {
                    ProcessHelper.KillProcess(p, true);
                }
            }
            catch { }
        }
        /// <summary>
        /// Kills a Process, and releases all the resources
        /// </summary>
        /// <param name="freeResources">true if you wish to call FreeResources after the process is killed, else false</param>
        public static void KillProcess(Process p, bool freeResources)
        {
            try
            {
                try
                {
                    // Kill can fail when the process has already exited or access is denied; that
                    // is ignored so that the handle is still released below.
                    p.Kill();
                }
                catch { }
            }
            finally
            {
                if (freeResources) 
                    FreeProcessResources(p);
            }
        }
        /// <summary>
        /// Releases the process resources
        /// </summary>
        /// <param name="process"></param>
        public static void FreeProcessResources(Process process)
        {
            try
            {
                // Close before Dispose; the finally makes sure Dispose runs even when Close
                // throws.
                process.Close();
            }
            finally
            {
                process.Dispose();
            }
        }
        /// <summary>
        /// Releases the process resources for an array of processes
        /// </summary>
        /// <param name="process"></param>
        public static void FreeProcessesResources(Process[] processes)
        {
            foreach (Process p in processes)
                FreeProcessResources(p);
        }
    }
}
