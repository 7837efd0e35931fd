using System;
using System.Security;

using System.Runtime.InteropServices;

using Vintasoft.Imaging;
using Vintasoft.Imaging.Media.Video;
using Vintasoft.Imaging.Media;

namespace Interop
{
    /// <summary>
    /// Enumerates pins.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
    Guid("56a86892-0ad4-11ce-b03a-0020af0ba770"), SuppressUnmanagedCodeSecurity]
    internal interface IItemEnumerator
    {
        /// <summary>
        /// The IEnumPins::Next method retrieves the specified number of IPin interface pointers, incrementing their reference counts.
        /// </summary>
        /// <param name="cPins">Number of pins to be retrieved.</param>
        /// <param name="ppPins">Pins array.</param>
        /// <param name="pcFetched">Number of pins actually retrieved.</param>
        /// <returns>HRESULT value.</returns>
        [PreserveSig]
        int Next(
            [In] int cPins,
            [Out, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] IPin[] ppPins,
            [In] IntPtr pcFetched);
    }

    /// <summary>
    /// Provides access to the stream format configuration.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
    Guid("C6E13340-30AC-11d0-A18C-00A0C9118956"),
    SuppressUnmanagedCodeSecurity]
    internal interface IStreamConfig
    {
        /// <summary>
        /// Sets the output format.
        /// </summary>
        /// <param name="pmt">Info about media</param>
        /// <returns>HRESULT value.</returns>
        [PreserveSig]
        int SetFormat(
            [In, MarshalAs(UnmanagedType.LPStruct)] AMMediaType pmt);

        /// <summary>
        /// Retrieves the current format.
        /// </summary>
        /// <param name="pmt">Info about media</param>
        /// <returns>HRESULT value.</returns>
        [PreserveSig]
        int GetFormat(
            out AMMediaType pmt);

        /// <summary>
        /// Retrieves the number of format capabilities.
        /// </summary>
        /// <param name="piCount">Number of capabilities.</param>
        /// <param name="piSize">Size of the configuration structure.</param>
        /// <returns>HRESULT value.</returns>
        [PreserveSig]
        int GetNumberOfCapabilities(
            out int piCount,
            out int piSize);

        /// <summary>
        /// Retrieves a set of format capabilities.
        /// </summary>
        /// <param name="iIndex">Index of the capability.</param>
        /// <param name="ppmt">Info about media</param>
        /// <param name="pSCC">Buffer that receives the configuration structure.</param>
        /// <returns>HRESULT value.</returns>
        [PreserveSig]
        int GetStreamCaps(
            [In] int iIndex,
            out AMMediaType ppmt,
            [In] IntPtr pSCC);
    }

    /// <summary>
    /// Provides control over sample buffering.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
    Guid("6B652FFF-11FE-4fce-92AD-0266B5D7C78F"),
    SuppressUnmanagedCodeSecurity]
    internal interface ISampleBufferControl
    {
        /// <summary>
        /// Sets the value indicating whether to call filter each time a sample is written.
        /// </summary>
        /// <param name="OneShot">Value indicating whether to call filter each time a sample is written.</param>
        /// <returns>HRESULT value.</returns>
        [PreserveSig]
        int SetOneShot([In, MarshalAs(UnmanagedType.Bool)] bool OneShot);

        /// <summary>
        /// Set media type.
        /// </summary>
        /// <param name="pmt">Info about media</param>
        /// <returns>HRESULT value.</returns>
        [PreserveSig]
        int SetMediaType(
            [In, MarshalAs(UnmanagedType.LPStruct)] AMMediaType pmt);

        /// <summary>
        /// Retrieves media type.
        /// </summary>
        /// <param name="pmt">Info about media</param>
        /// <returns>HRESULT value.</returns>
        [PreserveSig]
        int GetConnectedMediaType(
            [Out, MarshalAs(UnmanagedType.LPStruct)] AMMediaType pmt);

        /// <summary>
        /// Sets the buffer samples flag.
        /// </summary>
        /// <param name="BufferThem">Buffer samples flag.</param>
        /// <returns>HRESULT value.</returns>
        [PreserveSig]
        int SetBufferSamples(
            [In, MarshalAs(UnmanagedType.Bool)] bool BufferThem);
        
        /// <summary>
        /// Gets the buffered buffer.
        /// </summary>
        /// <param name="pBufferSize">Buffer size.</param>
        /// <param name="pBuffer">Buffer.</param>
        /// <returns>HRESULT value.</returns>
        [PreserveSig]
        int GetCurrentBuffer(
            ref int pBufferSize,
            IntPtr pBuffer);

        /// <summary>
        /// Retrieves the current sample.
        /// </summary>
        /// <param name="ppSample">
        /// Parameter: Address of a pointer to the Media Sample interface. Receives a pointer to a Media Sample interface or NULL.
        /// </param>
        /// <returns>HRESULT value.</returns>
        /// <remarks>
        /// For more information see "http://msdn.microsoft.com/en-us/library/ms783354.aspx".
        /// </remarks>
        [PreserveSig]
        int GetCurrentSample(
            out IMediaSample ppSample);

        /// <summary>
        /// Specifies which callback method the filter calls.
        /// </summary>
        /// <param name="pCallback">Callback method.</param>
        /// <param name="WhichMethodToCallback">Callback method.</param>
        /// <returns>HRESULT value.</returns>
        [PreserveSig]
        int SetCallback(
            ISampleCallback pCallback,
            int WhichMethodToCallback);
        
    }
}
