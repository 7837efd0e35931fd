using System;
using System.Reflection;
using System.Security;

using System.Runtime.InteropServices;

using Vintasoft.Imaging;
using Vintasoft.Imaging.Media;

namespace Interop
{
    /// <summary>
    /// Provides access to property sets.
    /// </summary>
    [ComImport, Guid("31EFAC30-515C-11d0-A9AA-00AA0061BE93"),
    SuppressUnmanagedCodeSecurity,
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IPropertySetAccessor
    {
        /// <summary>
        /// Sets a specified property as a array of bytes.
        /// </summary>
        /// <param name="guidPropSet">Property set GUID.</param>
        /// <param name="dwPropID">Property ID.</param>
        /// <param name="pInstanceData">
        /// Optional. Pointer to an instance of the property to set, or NULL if the property
        /// does not have multiple instances.
        /// </param>
        /// <param name="cbInstanceData">
        /// Size of the buffer pointed to by pInstanceData, in bytes,or zero if pInstanceData is NULL.
        /// </param>
        /// <param name="pPropData">Pointer to the property value.</param>
        /// <param name="cbPropData">Size of the property value, in bytes.</param>
        /// <remarks>
        /// For more information see
        /// "http://msdn.microsoft.com/en-us/library/dd390393(VS.85).aspx".
        /// </remarks>
        /// <returns>This method can return standard COM return values.</returns>
        [PreserveSig]
        int Set(
            [In, MarshalAs(UnmanagedType.LPStruct)] Guid guidPropSet,
            [In] int dwPropID,
            [In] IntPtr pInstanceData,
            [In] int cbInstanceData,
            [In] IntPtr pPropData,
            [In] int cbPropData);

        /// <summary>
        /// Gets a specified property as a array of bytes.
        /// </summary>
        /// <param name="guidPropSet">Property set GUID.</param>
        /// <param name="dwPropID">Property ID.</param>
        /// <param name="pInstanceData">
        /// Pointer to the unmanaged buffer that will contain or receive additional data.
        /// This pointer must be statically allocated with at least the size specified
        /// by cbInstanceData. This parameter can be NULL if no instance data is required.
        /// </param>
        /// <param name="cbInstanceData">Size of the instance data.</param>
        /// <param name="pPropData">
        /// Pointer to the unmanaged buffer that will contain or receive the property value.
        /// This pointer must be statically allocated with at least the size specified
        /// by cbPropData.
        /// </param>
        /// <param name="cbPropData">
        /// Size of the property data, in bytes, to be retrieved. If only the size of the
        /// property value is required, set this parameter to 0.
        /// </param>
        /// <param name="pcbReturned">The number of bytes returned.</param>
        /// <remarks>
        /// For more information look at 
        /// "http://msdn.microsoft.com/en-us/library/dd317989(VS.85).aspx".
        /// </remarks>
        /// <returns>This method can return standard COM return values.</returns>
        [PreserveSig]
        int Get(
            [In, MarshalAs(UnmanagedType.LPStruct)] Guid guidPropSet,
            [In] int dwPropID,
            [In] IntPtr pInstanceData,
            [In] int cbInstanceData,
            [In, Out] IntPtr pPropData,
            [In] int cbPropData,
            out int pcbReturned);

        /// <summary>
        /// Requests support information (whether Get or Set is supported) for the given property.
        /// </summary>
        /// <param name="guidPropSet">Property set GUID.</param>
        /// <param name="dwPropID">Property ID.</param>
        /// <param name="pTypeSupport">Type of support.</param>
        /// <remarks>
        /// For more information see
        /// "http://msdn.microsoft.com/en-us/library/dd390711(VS.85).aspx".
        /// </remarks>
        /// <returns>
        /// This method returns one of the following values:
        /// <para>VFW_E_NOT_FOUND - property set/ID not found</para>
        /// <para>E_INVALIDARG - parameter is invalid</para>
        /// <para>E_POINTER - argument was a null pointer</para>
        /// <para>E_FAIL - general error</para>.
        /// </returns>
        [PreserveSig]
        int QuerySupported(
            [In, MarshalAs(UnmanagedType.LPStruct)]Guid guidPropSet,
            [In] int dwPropID,
            out int pTypeSupport);
    }
}
