/*
 * Declares a dispatch interface for reading and writing settings, plus a WriteSettingsEx variant
 * that takes a 32-bit job ID. Calls are dispatched by DispIds 4, 5 and 6, not by method name or
 * order.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Interop.eDocPort
{
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIDispatch), TypeLibType(TypeLibTypeFlags.FDispatchable), Guid("49E9B5EC-CE57-4369-96A7-9094536A00B6")]
    public interface IPcxPage
    {
        [DispId(4), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ReadSettings();
        [DispId(5), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void WriteSettings();
        [DispId(6), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void WriteSettingsEx(int jobID);
    }
}
