/*
 * Declares a COM class created from its Guid attribute's class identifier and reached through
 * IPluginsPage or PluginsPage, and the runtime forwards each extern member to the COM object.
 * Chains are addressed by a short index, the type GetChainsCount returns and GetChainName takes.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Interop.eDocPort
{
    [ComImport, ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FCanCreate), Guid("57081544-2FCA-42FD-B7BA-2D1707D4A54C")]
    public class PluginsPageClass : IPluginsPage, PluginsPage
    {
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(3)]
        public virtual extern void ReadSettings();

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(4)]
        public virtual extern void WriteSettings();

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(5)]
        public virtual extern void WriteSettingsEx(int jobID);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(6)]
        public virtual extern short GetChainsCount();

        /// <summary>
        /// The return attribute marshals the COM BSTR result back as a managed string.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(7)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetChainName(short chainIndex);
    }
}
