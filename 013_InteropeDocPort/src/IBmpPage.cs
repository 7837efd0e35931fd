/*
 * Declares a dispatch interface with three settings calls, where WriteSettingsEx also passes a
 * 32-bit job ID. The calls are dispatched by DispIds 4, 5 and 6, so those numbers, not the method
 * names, must match the component.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Interop.eDocPort
{
    [ComImport, Guid("10D1EF0E-4829-41D5-8E29-26F0027A21D5"), TypeLibType(TypeLibTypeFlags.FDispatchable), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IBmpPage
    {
        [DispId(4), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ReadSettings();
        [DispId(5), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void WriteSettings();
        [DispId(6), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void WriteSettingsEx(int jobID);
    }
}
