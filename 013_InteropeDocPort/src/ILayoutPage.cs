/*
 * Declares the dispatch interface for layout settings and a list of named paper sizes. Sizes are
 * counted, read and deleted by 16-bit index, looked up by name to get an index, and appended with
 * a name, width, height and unit. A separate call takes a printer name and a path string. All
 * calls go through IDispatch by DispId, with strings marshalled as BSTRs.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Interop.eDocPort
{
    [Guid("D1E5E74C-7913-4161-966A-39F14528226E"), ComImport, TypeLibType(TypeLibTypeFlags.FDispatchable), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ILayoutPage
    {
        [DispId(7), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ReadSettings();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(8)]
        void WriteSettings();
        [DispId(9), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        short GetPaperSizeCount();
        /// <summary>
        /// All four ref parameters travel in both directions, so C# requires them to be assigned
        /// before the call, and what the component writes back replaces them. The bool result is
        /// returned separately from those values.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(10)]
        bool GetPaperSizeParams(short index, [MarshalAs(UnmanagedType.BStr)] ref string sizeName, ref double paperWidth, ref double paperHeigth, [MarshalAs(UnmanagedType.BStr)] ref string sizeUnit);
        /// <summary>
        /// Maps a size name to a short index, the same index type taken by GetPaperSizeParams and
        /// DeletePaperSize.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(11)]
        short GetPaperSizeIndex([In, MarshalAs(UnmanagedType.BStr)] string sizeName);
        [DispId(12), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        bool DeletePaperSize(short index);
        [DispId(13), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        bool AppendPaperSize([In, MarshalAs(UnmanagedType.BStr)] string sizeName, double paperWidth, double paperHeight, [In, MarshalAs(UnmanagedType.BStr)] string sizeUnit);
        /// <summary>
        /// 0x11 is DispId 17. The printer name comes first and the path second, both as BSTRs.
        /// </summary>
        [DispId(0x11), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ApplyEsf([In, MarshalAs(UnmanagedType.BStr)] string printerName, [In, MarshalAs(UnmanagedType.BStr)] string esfPath);
    }
}
