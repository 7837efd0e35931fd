using System;
using System.Security;

using System.Runtime.InteropServices;

using Vintasoft.Imaging;
using Vintasoft.Imaging.Media;

namespace Interop
{
    /// <summary>
    /// Provides property page.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
    Guid("B196B28B-BAB4-101A-B69C-00AA00341D07"),
    SuppressUnmanagedCodeSecurity]
    internal interface IPageProvider
    {
        /// <summary>
        /// Gets the property pages supported by the filter's OLE object, as identified by
        /// their class identifiers (CLSIDs).
        /// </summary>
        /// <param name="pPages">
        /// Array of size cPages where the caller fills in the value of each CLSID.
        /// </param>
        /// <remarks>
        /// For more information see "http://msdn.microsoft.com/en-us/library/ms779664.aspx".
        /// </remarks>
        /// <returns>This method can return standard COM return values.</returns>
        [PreserveSig]
        int GetPages(out CAUUID pPages);
    }
}
