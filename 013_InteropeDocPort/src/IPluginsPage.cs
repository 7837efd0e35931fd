using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Interop.eDocPort
{
    /// <summary>
    /// Plug-in chain settings page, with the members and DispIds of PluginsPageClass. Its IID is not
    /// in these files, so it is declared without ComImport.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FDispatchable), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IPluginsPage
    {
        [DispId(3)]
        void ReadSettings();
        [DispId(4)]
        void WriteSettings();
        [DispId(5)]
        void WriteSettingsEx(int jobID);
        [DispId(6)]
        short GetChainsCount();
        [DispId(7)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetChainName(short chainIndex);
    }
}
