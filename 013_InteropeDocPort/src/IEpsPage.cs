/*
 * Declares a dispatch interface with three settings calls, one of which, WriteSettingsEx, also
 * passes a 32-bit job ID. Each call is dispatched through IDispatch by DispId 2, 3 or 4, so those
 * values must match the component.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Interop.eDocPort
{
    [Guid("47D0BBB1-1928-4DCF-9113-117DA6C8B127"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), TypeLibType(TypeLibTypeFlags.FDispatchable), ComImport]
    public interface IEpsPage
    {
        [DispId(2), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ReadSettings();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(3)]
        void WriteSettings();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(4)]
        void WriteSettingsEx(int jobID);
    }
}
