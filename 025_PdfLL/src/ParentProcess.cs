using System.IO;

namespace PdfLL
{
    /// <summary>
    /// The parent process's name where WMI is not there (Mono on Linux): the machine's /proc answers.
    /// </summary>
    static class ParentProcess
    {
        /// <summary>
        /// Reads the parent id from /proc/&lt;pid&gt;/stat (the field after the state, which follows the
        /// last ')' because the name in parentheses may hold spaces) and its name from /proc/&lt;ppid&gt;/comm.
        /// </summary>
        internal static string GetName(int pid)
        {
            string stat = File.ReadAllText("/proc/" + pid + "/stat");
            string[] fields = stat.Substring(stat.LastIndexOf(')') + 2).Split(' ');
            return File.ReadAllText("/proc/" + fields[1] + "/comm").TrimEnd('\n');
        }
    }
}
