/*
 * Declares a COM class created from the class identifier in its Guid attribute; no class interface
 * is generated, so callers use IPngPage or PngPage, and the runtime forwards each extern member to
 * the COM object under its DispId.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Interop.eDocPort
{
    [ComImport, Guid("86BF75DC-4D44-493D-BB04-2F14218DE265"), ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public class PngPageClass : IPngPage, PngPage
    {
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(4)]
        public virtual extern void ReadSettings();

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(5)]
        public virtual extern void WriteSettings();

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(6)]
        public virtual extern void WriteSettingsEx(int jobID);
    }
}
