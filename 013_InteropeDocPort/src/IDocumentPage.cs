/*
 * Declares a dispatch interface with ReadSettings and WriteSettings plus a call that hands over
 * two Ghostscript path strings. The calls are bound by DispIds 10, 11 and 12 through IDispatch.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Interop.eDocPort
{
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIDispatch), TypeLibType(TypeLibTypeFlags.FDispatchable), Guid("BBEDBB37-C7C6-4D4E-9660-837CDAE549C5")]
    public interface IDocumentPage
    {
        [DispId(10), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ReadSettings();
        [DispId(11), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void WriteSettings();
        /// <summary>
        /// Passes the DLL path first and the library path second, both marshalled as BSTRs, so the
        /// order must be kept.
        /// </summary>
        [DispId(12), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetGhostscriptPaths([In, MarshalAs(UnmanagedType.BStr)] string dllPath, [In, MarshalAs(UnmanagedType.BStr)] string libPath);
    }
}
