/*
 * Declares the dispatch interface that reports how many add-ons exist, fetches one add-on by a
 * 16-bit index, and returns PDF optimizer availability as a short rather than a bool. All three
 * calls are bound by DispId.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Interop.eDocPort
{
    [Guid("E607B0CA-8C0B-4793-A83F-4F087723B774"), TypeLibType(TypeLibTypeFlags.FDispatchable), ComImport, InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IAddonsManager
    {
        [DispId(1), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        short GetAddonCount();
        /// <summary>
        /// The result is marshalled as a COM interface pointer and surfaced to managed code typed
        /// as AddonItem.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)][MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(2)]
        AddonItem GetAddon(short index);
        [DispId(3), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        short IsPDFOptimizerAvailable();
    }
}
