/*
 * Wraps a COM class created from the class identifier in its Guid attribute and reached through
 * IPclPage or PclPage, since no class interface is generated; the runtime forwards each extern
 * member to the COM object under its DispId.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Interop.eDocPort
{
    [ComImport, ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FCanCreate), Guid("A79DAF3B-D61A-48CA-8385-0E1FE71651D4")]
    public class PclPageClass : IPclPage, PclPage
    {
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(2)]
        public virtual extern void ReadSettings();

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(3)]
        public virtual extern void WriteSettings();

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(4)]
        public virtual extern void WriteSettingsEx(int jobID);
    }
}
