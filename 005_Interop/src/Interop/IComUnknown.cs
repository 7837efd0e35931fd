/*
 * Declares COM IUnknown by its well-known ID, for querying interfaces and counting references.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Security;

namespace Interop
{
    [
        ComImport,
        Guid("00000000-0000-0000-C000-000000000046"),
        ComVisible(false),
        InterfaceType(ComInterfaceType.InterfaceIsIUnknown)
    ]
    internal interface IComUnknown
    {
        /// <summary>
        /// A failing HRESULT throws an exception; the interface pointer is returned directly.
        /// </summary>
        IntPtr QueryInterface(ref Guid riid);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint AddRef();

        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint Release();
    }
}
