using System;
using System.Security;

using System.Runtime.InteropServices;

using Vintasoft.Imaging;
using Vintasoft.Imaging.Media;
using System.Runtime.InteropServices.ComTypes;
namespace Interop
{
    /// <summary>
    /// Provides access to category device enumerator.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
    Guid("29840822-5B84-11D0-BD3B-00A0C911CE86"),
    SuppressUnmanagedCodeSecurity]
    internal interface ICategoryEnumerator
    {
        /// <summary>
        /// Creates an enumerator for the specified category.
        /// </summary>
        /// <param name="pType">
        /// Class specifier. If the category is registered for the CLSID/Component Categories
        /// registry, the class specifier is a CLSID to the Category Manager. Otherwise, the class
        /// specifier is a CLSID to an enumerator, known as the "Category Moniker".
        /// This CLSID/Category Moniker specifies which enumerator should be used.
        /// </param>
        /// <param name="ppEnumMoniker">
        /// The enumerator for the specified category. If no monikers are registered
        /// under this category, this parameter returns NULL.
        /// </param>
        /// <param name="dwFlags">
        /// Values from the ICreateDevEnum::CreateClassEnumerator dwFlags enumeration.
        /// Currently, no flags are defined for this parameter.
        /// </param>
        /// <returns>HRESULT value.</returns>
        /// <remarks>
        /// For more information
        /// see "http://msdn.microsoft.com/en-us/library/ms687350(VS.85).aspx".
        /// </remarks>
        [PreserveSig]
        int CreateClassEnumerator(
            [In, MarshalAs(UnmanagedType.LPStruct)] Guid pType,
            out System.Runtime.InteropServices.ComTypes.IEnumMoniker ppEnumMoniker,
            [In] int dwFlags);        
    }
    
    /// <summary>
    /// Defines methods that enable a Filter Graph Manager to participate in Quartz DirectShow Graphs.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
    Guid("56a8689f-0ad4-11ce-b03a-0020af0ba770"), 
    SuppressUnmanagedCodeSecurity]
    internal interface IFilterCollection
    {
        /// <summary>
        /// Adds a filter to the graph.
        /// </summary>
        /// <param name="pFilter">Filter.</param>
        /// <param name="pName">Filter name.</param>
        /// <returns>HRESULT value.</returns>
        [PreserveSig]
        int AddFilter(
            [In] IBaseFilter pFilter, 
            [In, MarshalAs(UnmanagedType.LPWStr)] string pName);

        /// <summary>
        /// Removes a filter from the graph.
        /// </summary>
        /// <param name="pFilter">Filter.</param>
        /// <returns>HRESULT value.</returns>
        [PreserveSig]
        int RemoveFilter(
            [In] IBaseFilter pFilter);
    }
    
    /// <summary>
    /// Receives samples from the sample grabber.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
    Guid("0579154A-2B53-4994-B0D0-E773148EFF85"),
    SuppressUnmanagedCodeSecurity]
    internal interface ISampleCallback
    {
        /// <summary>
        /// Provides a sample.
        /// </summary>
        /// <param name="SampleTime">Sample time.</param>
        /// <param name="pSample">Media sample.</param>
        /// <returns>HRESULT value.</returns>
        [PreserveSig]
        int SampleCB(
            double SampleTime, 
            IMediaSample pSample);

        /// <summary>
        /// Provides a sample.
        /// </summary>
        /// <param name="SampleTime">Sample time.</param>
        /// <param name="pBuffer">Buffer.</param>
        /// <param name="BufferLen">Buffer length.</param>
        /// <returns>HRESULT value.</returns>
        [PreserveSig]
        int BufferCB(
            double SampleTime, 
            IntPtr pBuffer, 
            int BufferLen);
    }
}
