/*
 * Declares the dispatch interface for managing named chains of plugins. It reads and writes
 * settings, lists available plugins and existing chains by 16-bit index, and addresses each chain
 * by its name string for its description, its plugin list, renaming, creation and deletion. The
 * index-based getters turn positions into name strings, and nearly every other chain method takes
 * those names. A walk therefore counts, fetches names, then passes those names back. All calls go
 * through IDispatch by DispId, with strings as BSTRs.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Interop.eDocPort
{
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIDispatch), Guid("24C0CA75-D14E-41E0-82E3-521CF6BF0CCD"), TypeLibType(TypeLibTypeFlags.FDispatchable)]
    public interface IChainsManager
    {
        [DispId(2), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ReadSettings();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(3)]
        void WriteSettings();
        [DispId(4), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        short GetPluginsCount();
        /// <summary>
        /// Returns a plugin name as a BSTR. The chain-editing methods below identify plugins by
        /// such name strings, not by this index.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(5)][return: MarshalAs(UnmanagedType.BStr)]
        string GetPluginName(short pluginIndex);
        [DispId(6), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        short GetChainsCount();
        [return: MarshalAs(UnmanagedType.BStr)][DispId(7), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        string GetChainDescription([In, MarshalAs(UnmanagedType.BStr)] string chainName);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(8)][return: MarshalAs(UnmanagedType.BStr)]
        string GetChainName(short chainIndex);
        /// <summary>
        /// Counts the plugins within one chain chosen by name. The short result matches the
        /// pluginIndex that GetChainPluginName takes together with the same chain name.
        /// </summary>
        [DispId(9), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        short GetChainPluginsCount([In, MarshalAs(UnmanagedType.BStr)] string chainName);
        [return: MarshalAs(UnmanagedType.BStr)][MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(10)]
        string GetChainPluginName([In, MarshalAs(UnmanagedType.BStr)] string chainName, short pluginIndex);
        /// <summary>
        /// Both names go across as BSTRs with oldName first, so swapping the arguments would
        /// address the other name.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(11)]
        void RenameChain([In, MarshalAs(UnmanagedType.BStr)] string oldName, [In, MarshalAs(UnmanagedType.BStr)] string newName);
        [DispId(12), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetChainDescription([In, MarshalAs(UnmanagedType.BStr)] string chainName, [In, MarshalAs(UnmanagedType.BStr)] string chainDescription);
        [DispId(13), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void RemoveChainPlugin([In, MarshalAs(UnmanagedType.BStr)] string chainName, [In, MarshalAs(UnmanagedType.BStr)] string pluginName);
        [DispId(14), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void AppendChainPlugin([In, MarshalAs(UnmanagedType.BStr)] string chainName, [In, MarshalAs(UnmanagedType.BStr)] string pluginName);
        /// <summary>
        /// The plugin is named by string while the target position is a 16-bit short, so moving a
        /// plugin needs both its name and the position.
        /// </summary>
        [DispId(15), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetChainPluginPosition([In, MarshalAs(UnmanagedType.BStr)] string chainName, [In, MarshalAs(UnmanagedType.BStr)] string pluginName, short pluginPosition);
        [DispId(16), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void CreateChain([In, MarshalAs(UnmanagedType.BStr)] string chainName, [In, MarshalAs(UnmanagedType.BStr)] string chainDescription);
        /// <summary>
        /// 0x11 is DispId 17, which continues the decimal sequence that ends at 16 above. The hex
        /// and decimal forms are interchangeable in DispId.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x11)]
        void DeleteChain([In, MarshalAs(UnmanagedType.BStr)] string chainName);
        [DispId(0x12), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void DeleteAllChains();
        /// <summary>
        /// Both the flag and the result are shorts rather than bools, so callers pass and test
        /// integer values.
        /// </summary>
        [DispId(0x13), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        short SetChainDeleteDocumentAfterProcessing([In, MarshalAs(UnmanagedType.BStr)] string chainName, short deleteDocument);
        /// <summary>
        /// DispId 20 follows 0x13, which is 19, and askChain is passed as a short.
        /// </summary>
        [DispId(20), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetAskForPluginsChain(short askChain);
    }
}
