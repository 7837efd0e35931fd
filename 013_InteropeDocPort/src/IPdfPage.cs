/*
 * Declares a dispatch interface with ReadSettings, WriteSettings and a WriteSettingsEx that also
 * passes a 32-bit job ID. DispId 30, 0x1f (31) and 0x20 (32) route the three calls through
 * IDispatch.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Interop.eDocPort
{
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIDispatch), Guid("10AF9331-7FAB-48FE-92EB-F62155ADD587"), TypeLibType(TypeLibTypeFlags.FDispatchable)]
    public interface IPdfPage
    {
        [DispId(30), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ReadSettings();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x1f)]
        void WriteSettings();
        [DispId(0x20), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void WriteSettingsEx(int jobID);
    }
}
