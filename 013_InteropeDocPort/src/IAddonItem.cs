/*
 * Declares the late-bound COM interface for one add-on object. It covers the add-on's name, a list
 * of extensions read and chosen by index, its input and output extensions, and a list of
 * properties addressed by index. Property reads and writes also carry a printer name, as do saving
 * and loading the settings as XML. The runtime supplies every method body, and each call is routed
 * by its DispId through IDispatch. Strings cross as BSTRs and indexes as 16-bit shorts.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Interop.eDocPort
{
    /// <summary>
    /// The Guid must match the component's interface. InterfaceIsIDispatch sends calls through
    /// IDispatch::Invoke rather than a vtable, so reordering these declarations changes nothing,
    /// but changing a DispId calls a different member.
    /// </summary>
    [ComImport, Guid("6180D822-8FB0-4D69-BDD0-BE5696DF37DD"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), TypeLibType(TypeLibTypeFlags.FDispatchable)]
    public interface IAddonItem
    {
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1)][return: MarshalAs(UnmanagedType.BStr)]
        string GetName();
        /// <summary>
        /// The count is a 16-bit short, the same type as the index taken by GetExtensionName and
        /// SetExtensionIndex, so no count or index above 32767 can be expressed on this side.
        /// </summary>
        [DispId(2), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        short GetExtensionCount();
        [DispId(3), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.BStr)]
        string GetExtensionName(short index);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(4)][return: MarshalAs(UnmanagedType.BStr)]
        string GetInputExtension();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(5)][return: MarshalAs(UnmanagedType.BStr)]
        string GetOutputExtension();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(6)]
        short GetPropertyCount();
        [return: MarshalAs(UnmanagedType.BStr)][DispId(7), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        string GetPropertyName(short index);
        /// <summary>
        /// The call carries both a property index and a printer name, so the value is looked up by
        /// the two together rather than by index alone.
        /// </summary>
        [return: MarshalAs(UnmanagedType.BStr)][MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(8)]
        string GetPropertyValue(short index, [In, MarshalAs(UnmanagedType.BStr)] string printerName);
        /// <summary>
        /// The new value comes before the printer name here, while LoadXmlString takes the printer
        /// name first, so argument order must be kept exactly when calling.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(9)]
        void SetPropertyValue(short index, [In, MarshalAs(UnmanagedType.BStr)] string value, [In, MarshalAs(UnmanagedType.BStr)] string printerName);
        [DispId(10), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetExtensionIndex(short index);
        /// <summary>
        /// The XML comes back as a BSTR converted to a managed string, and LoadXmlString takes a
        /// printer name and an XML string in that order.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(11)][return: MarshalAs(UnmanagedType.BStr)]
        string SaveXmlString([In, MarshalAs(UnmanagedType.BStr)] string printerName);
        [DispId(12), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void LoadXmlString([In, MarshalAs(UnmanagedType.BStr)] string printerName, [In, MarshalAs(UnmanagedType.BStr)] string xmlString);
    }
}
