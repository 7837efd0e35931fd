using System.Runtime.InteropServices;

namespace ColorConversion
{
    /// <summary>
    /// The Win32 OSVERSIONINFOEX structure that kernel32 GetVersionEx fills.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    internal struct OsVersionInfoEx
    {
        /// <summary>
        /// Win32 expects this field to hold the structure's byte size before GetVersionEx is
        /// called.
        /// </summary>
        public int dwOSVersionInfoSize;
        public int dwMajorVersion;
        public int dwMinorVersion;
        public int dwBuildNumber;
        public int dwPlatformId;
        /// <summary>
        /// The field order and this fixed 128-character buffer must match the native layout for
        /// marshalling.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string szCSDVersion;
        public short wServicePackMajor;
        public short wServicePackMinor;
        public short wSuiteMask;
        public byte wProductType;
        public byte wReserved;
    }
}
