using System;
using System.Security;

using System.Runtime.InteropServices;

using Vintasoft.Imaging;
using Vintasoft.Imaging.Media;

namespace Interop
{
    /// <summary>
    /// Provides property bag. 
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
    Guid("55272A00-42CB-11CE-8135-00AA004BB851"),
    SuppressUnmanagedCodeSecurity]
    internal interface IPropertyAccessor
    {
        /// <summary>
        /// Reads a specified property from the property bag.
        /// </summary>
        /// <param name="pszPropName">The name of the property to read.</param>
        /// <param name="pVar">
        /// A reference to a Variant that will receive the value of the specified property.
        /// </param>
        /// <param name="pErrorLog">
        /// A reference to an IErrorLog interface that will receive error messages.
        /// If no input to pErrorLog is provided, this function will return
        /// an error code if an error occurs.
        /// </param>
        /// <returns>HRESULT value.</returns>
        [PreserveSig]
        int Read(
            [In, MarshalAs(UnmanagedType.LPWStr)] string pszPropName, 
            [Out, MarshalAs(UnmanagedType.Struct)]out object pVar,
            [In]IErrorLog pErrorLog);

        /// <summary>
        /// Writes the specified property to the property bag. Specific property bags
        /// may place restrictions on the data contained in the Variant.
        /// </summary>
        /// <param name="pszPropName">The name of the property to set.</param>
        /// <param name="pVar">A reference to a Variant containing the new property value.</param>
        /// <returns>HRESULT value.</returns>
        [PreserveSig]
        int Write(
            [In, MarshalAs(UnmanagedType.LPWStr)] string pszPropName, 
            [In, MarshalAs(UnmanagedType.Struct)] ref object pVar);
    }
}
