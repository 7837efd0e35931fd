using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Interop.eDocPort
{
    /// <summary>
    /// PNG format settings page, with the members and DispIds of PngPageClass. Its IID is not in
    /// these files, so it is declared without ComImport.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FDispatchable), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IPngPage
    {
        [DispId(4)]
        void ReadSettings();
        [DispId(5)]
        void WriteSettings();
        [DispId(6)]
        void WriteSettingsEx(int jobID);
    }
}
