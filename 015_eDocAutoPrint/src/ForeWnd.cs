using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace eDocAutoPrint
{
    /// <summary>
    /// Owner for message boxes raised by the installer, which has no form of its own.
    /// </summary>
    internal class ForeWnd : IWin32Window
    {
        [DllImport("user32.dll", EntryPoint = "GetForegroundWindow")]
        private static extern IntPtr GetForegroundWindow();

        public IntPtr Handle
        {
            // user32 is not there under Mono on Linux: no owner window.
            get { return Environment.OSVersion.Platform == PlatformID.Unix ? IntPtr.Zero : GetForegroundWindow(); }
        }

        public ForeWnd()
        {
        }

        /// <summary>
        /// The owner of a message box: none under Mono on Linux, whose message box wants a window of this process.
        /// </summary>
        internal static IWin32Window MessageOwner
        {
            get { return Environment.OSVersion.Platform == PlatformID.Unix ? null : new ForeWnd(); }
        }
    }
}
