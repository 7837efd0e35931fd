/*
 * Wraps a COM class created from the class identifier in its Guid attribute;
 * ClassInterfaceType.None means no class interface is generated, so callers use ILayoutPage or
 * LayoutPage. Paper sizes are addressed by a short index, which is the type GetPaperSizeCount and
 * GetPaperSizeIndex return and the type GetPaperSizeParams and DeletePaperSize take.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Interop.eDocPort
{
    [ComImport, Guid("5E269D5E-688D-4D8D-A98D-C8570AC6E9DB"), ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public class LayoutPageClass : ILayoutPage, LayoutPage
    {
        /// <summary>
        /// Every member is extern with InternalCall: the runtime supplies the body and forwards the
        /// call to the COM object, and DispId names the member for late-bound dispatch.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(7)]
        public virtual extern void ReadSettings();

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(8)]
        public virtual extern void WriteSettings();

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(9)]
        public virtual extern short GetPaperSizeCount();

        /// <summary>
        /// The ref arguments, strings marshaled as BSTR, go in by reference and may be overwritten
        /// by the COM side, which is how the name, width, height and unit come back to the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(10)]
        public virtual extern bool GetPaperSizeParams(short index, [MarshalAs(UnmanagedType.BStr)] ref string sizeName, ref double paperWidth, ref double paperHeigth, [MarshalAs(UnmanagedType.BStr)] ref string sizeUnit);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(11)]
        public virtual extern short GetPaperSizeIndex([MarshalAs(UnmanagedType.BStr)] string sizeName);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(12)]
        public virtual extern bool DeletePaperSize(short index);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(13)]
        public virtual extern bool AppendPaperSize([MarshalAs(UnmanagedType.BStr)] string sizeName, double paperWidth, double paperHeight, [MarshalAs(UnmanagedType.BStr)] string sizeUnit);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(17)]
        public virtual extern void ApplyEsf([MarshalAs(UnmanagedType.BStr)] string printerName, [MarshalAs(UnmanagedType.BStr)] string esfPath);
    }
}
