/*
 * Declares a COM class created from the class identifier in its Guid attribute and used through
 * IPdfPage or PdfPage; the runtime forwards each extern member to the COM object under its DispId.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Interop.eDocPort
{
    [ComImport, ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FCanCreate), Guid("4BC312B8-83FA-4B51-87AD-0F064E3361F9")]
    public class PdfPageClass : IPdfPage, PdfPage
    {
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(30)]
        public virtual extern void ReadSettings();

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(31)]
        public virtual extern void WriteSettings();

        /// <summary>
        /// As declared, WriteSettingsEx differs from WriteSettings only in taking an int jobID,
        /// passed by value.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(32)]
        public virtual extern void WriteSettingsEx(int jobID);
    }
}
