/*
 * Declares a COM class that the runtime instantiates from its Guid attribute's class identifier;
 * with ClassInterfaceType.None callers go through IPcxPage or PcxPage, and the runtime supplies
 * each InternalCall member's body by forwarding to the COM object.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Interop.eDocPort
{
    [ComImport, Guid("CA250193-3203-474F-82E3-136F74D12DAB"), ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public class PcxPageClass : IPcxPage, PcxPage
    {
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(4)]
        public virtual extern void ReadSettings();

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(5)]
        public virtual extern void WriteSettings();

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(6)]
        public virtual extern void WriteSettingsEx(int jobID);
    }
}
