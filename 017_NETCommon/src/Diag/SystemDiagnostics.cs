/*
 * Reads the system's memory status through the Windows GlobalMemoryStatusEx function.
 */
using System.Runtime.InteropServices;

namespace NETCommon.Diag
{
    public class SystemDiagnostics
    {
        [DllImport("kernel32.dll")]
        static extern int GlobalMemoryStatusEx(out MEMORYSTATUSEX mex);

        /// <summary>
        /// Gets system memory status.
        /// </summary>
        /// <returns>Structure MemoryStatusEx instance.</returns>
        public static MEMORYSTATUSEX GetMemoryStatus()
        {
            MEMORYSTATUSEX status;
            status = new MEMORYSTATUSEX();
            // The native function reads dwLength as the size of the structure it receives, so it
            // is filled in before the call.
            status.dwLength = (uint)Marshal.SizeOf(status);
            GlobalMemoryStatusEx(out status);
            return status;
        }
    }
}
