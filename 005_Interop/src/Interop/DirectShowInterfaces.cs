using System;
using System.Security;

using System.Runtime.InteropServices;

using Vintasoft.Imaging.Media.Video;

namespace Interop
{
    /// <summary>
    /// A DirectShow filter (IBaseFilter).
    /// </summary>
    /// <remarks>
    /// The methods before QueryFilterInfo are declared only to keep it in its place in the
    /// interface table.
    /// </remarks>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
    Guid("56a86895-0ad4-11ce-b03a-0020af0ba770"),
    SuppressUnmanagedCodeSecurity]
    internal interface IBaseFilter
    {
        [PreserveSig]
        int GetClassID(out Guid pClassID);

        [PreserveSig]
        int Stop();

        [PreserveSig]
        int Pause();

        [PreserveSig]
        int Run(long tStart);

        [PreserveSig]
        int GetState(int dwMilliSecsTimeout, out FilterState filtState);

        [PreserveSig]
        int SetSyncSource(IntPtr pClock);

        [PreserveSig]
        int GetSyncSource(out IntPtr pClock);

        [PreserveSig]
        int EnumPins(out IItemEnumerator ppEnum);

        [PreserveSig]
        int FindPin([In, MarshalAs(UnmanagedType.LPWStr)] string Id, out IPin ppPin);

        /// <summary>
        /// Retrieves information about the filter: its name and its filter graph.
        /// </summary>
        /// <param name="pInfo">Filter information.</param>
        /// <returns>HRESULT value.</returns>
        [PreserveSig]
        int QueryFilterInfo(out FilterInfo pInfo);
    }

    /// <summary>
    /// A pin of a filter (IPin); only passed on here.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
    Guid("56a86891-0ad4-11ce-b03a-0020af0ba770"),
    SuppressUnmanagedCodeSecurity]
    internal interface IPin
    {
    }

    /// <summary>
    /// A media sample (IMediaSample); only passed on here.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
    Guid("56a8689a-0ad4-11ce-b03a-0020af0ba770"),
    SuppressUnmanagedCodeSecurity]
    internal interface IMediaSample
    {
    }

    /// <summary>
    /// Receives the errors of a property bag (IErrorLog); only passed on here.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
    Guid("3127CA40-446E-11CE-8135-00AA004BB851"),
    SuppressUnmanagedCodeSecurity]
    internal interface IErrorLog
    {
    }

    /// <summary>
    /// The filter graph manager (IGraphBuilder).
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
    Guid("56a868a9-0ad4-11ce-b03a-0020af0ba770"),
    SuppressUnmanagedCodeSecurity]
    internal interface IGraphBuilder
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
    }

    /// <summary>
    /// Controls the data flow through the filter graph (IMediaControl).
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsDual),
    Guid("56a868b1-0ad4-11ce-b03a-0020af0ba770"),
    SuppressUnmanagedCodeSecurity]
    internal interface IMediaControl
    {
        /// <summary>
        /// Runs all the filters in the graph.
        /// </summary>
        /// <returns>HRESULT value.</returns>
        [PreserveSig]
        int Run();

        [PreserveSig]
        int Pause();

        /// <summary>
        /// Stops all the filters in the graph.
        /// </summary>
        /// <returns>HRESULT value.</returns>
        [PreserveSig]
        int Stop();
    }

    /// <summary>
    /// Builds capture graphs (ICaptureGraphBuilder2).
    /// </summary>
    /// <remarks>
    /// GetFiltergraph and SetOutputFileName are declared only to keep the later methods in their
    /// places in the interface table.
    /// </remarks>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
    Guid("93E5A4E0-2D50-11d2-ABFA-00A0C9C6E38D"),
    SuppressUnmanagedCodeSecurity]
    internal interface ICaptureGraphBuilder2
    {
        /// <summary>
        /// Specifies the filter graph the builder works on.
        /// </summary>
        /// <param name="pfg">Filter graph.</param>
        /// <returns>HRESULT value.</returns>
        [PreserveSig]
        int SetFiltergraph([In] IGraphBuilder pfg);

        [PreserveSig]
        int GetFiltergraph(out IGraphBuilder ppfg);

        [PreserveSig]
        int SetOutputFileName(
            [In, MarshalAs(UnmanagedType.LPStruct)] Guid pType,
            [In, MarshalAs(UnmanagedType.LPWStr)] string lpstrFile,
            out IBaseFilter ppf,
            out IntPtr ppSink);

        /// <summary>
        /// Finds an interface on a filter or on one of its pins.
        /// </summary>
        /// <param name="pCategory">Pin category.</param>
        /// <param name="pType">Major media type.</param>
        /// <param name="pf">Filter.</param>
        /// <param name="riid">Identifier of the interface.</param>
        /// <param name="ppint">The interface.</param>
        /// <returns>HRESULT value.</returns>
        [PreserveSig]
        int FindInterface(
            [In, MarshalAs(UnmanagedType.LPStruct)] Guid pCategory,
            [In, MarshalAs(UnmanagedType.LPStruct)] Guid pType,
            [In] IBaseFilter pf,
            [In, MarshalAs(UnmanagedType.LPStruct)] Guid riid,
            [Out, MarshalAs(UnmanagedType.IUnknown)] out object ppint);

        /// <summary>
        /// Connects an output pin of a source filter to a renderer, through a compressor if given.
        /// </summary>
        /// <param name="PinCategory">Pin category.</param>
        /// <param name="MediaType">Major media type.</param>
        /// <param name="pSource">Source filter.</param>
        /// <param name="pfCompressor">Compressor, or null.</param>
        /// <param name="pfRenderer">Renderer.</param>
        /// <returns>HRESULT value.</returns>
        [PreserveSig]
        int RenderStream(
            [In, MarshalAs(UnmanagedType.LPStruct)] Guid PinCategory,
            [In, MarshalAs(UnmanagedType.LPStruct)] Guid MediaType,
            [In, MarshalAs(UnmanagedType.IUnknown)] object pSource,
            [In] IBaseFilter pfCompressor,
            [In] IBaseFilter pfRenderer);
    }

    /// <summary>
    /// Controls the camera: pan, tilt, roll, zoom, exposure, iris and focus (IAMCameraControl).
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
    Guid("C6E13370-30AC-11d0-A18C-00A0C9118956"),
    SuppressUnmanagedCodeSecurity]
    internal interface ICameraControl
    {
        [PreserveSig]
        int GetRange(
            [In] CameraControlProperty Property,
            out int pMin,
            out int pMax,
            out int pSteppingDelta,
            out int pDefault,
            out CameraControlFlags pCapsFlags);

        [PreserveSig]
        int Set(
            [In] CameraControlProperty Property,
            [In] int lValue,
            [In] CameraControlFlags Flags);

        [PreserveSig]
        int Get(
            [In] CameraControlProperty Property,
            out int lValue,
            out CameraControlFlags Flags);
    }

    /// <summary>
    /// Controls the image quality of a video device (IAMVideoProcAmp).
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
    Guid("C6E13360-30AC-11d0-A18C-00A0C9118956"),
    SuppressUnmanagedCodeSecurity]
    internal interface IVideoProcAmp
    {
        [PreserveSig]
        int GetRange(
            [In] VideoProcAmpProperty Property,
            out int pMin,
            out int pMax,
            out int pSteppingDelta,
            out int pDefault,
            out VideoProcAmpFlags pCapsFlags);

        [PreserveSig]
        int Set(
            [In] VideoProcAmpProperty Property,
            [In] int lValue,
            [In] VideoProcAmpFlags Flags);

        [PreserveSig]
        int Get(
            [In] VideoProcAmpProperty Property,
            out int lValue,
            out VideoProcAmpFlags Flags);
    }

    /// <summary>
    /// The dialogs of a Video for Windows capture driver (IAMVfwCompressDialogs); only asked for.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
    Guid("D8D715A3-6E5E-11D0-B3F0-00AA003761C5"),
    SuppressUnmanagedCodeSecurity]
    internal interface IAMVfwCompressDialogs
    {
    }

    /// <summary>
    /// A counted array of GUIDs (CAUUID), e.g. the property pages of a filter.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct CAUUID
    {
        public int cElems;

        public IntPtr pElems;

        /// <summary>
        /// Copies the GUIDs out of the counted array.
        /// </summary>
        public Guid[] GetGuidArray()
        {
            Guid[] guids = new Guid[cElems];
            int size = Marshal.SizeOf(typeof(Guid));
            for (int i = 0; i < cElems; i++)
                guids[i] = (Guid)Marshal.PtrToStructure(new IntPtr(pElems.ToInt64() + i * size), typeof(Guid));
            return guids;
        }
    }

    /// <summary>
    /// The camera control properties.
    /// </summary>
    internal enum CameraControlProperty
    {
        Pan = 0,
        Tilt = 1,
        Roll = 2,
        Zoom = 3,
        Exposure = 4,
        Iris = 5,
        Focus = 6
    }

    /// <summary>
    /// Tells whether a camera control property is set by the device or by hand.
    /// </summary>
    [Flags]
    internal enum CameraControlFlags
    {
        Auto = 0x0001,
        Manual = 0x0002
    }

    /// <summary>
    /// The video image quality properties.
    /// </summary>
    internal enum VideoProcAmpProperty
    {
        Brightness = 0,
        Contrast = 1,
        Hue = 2,
        Saturation = 3,
        Sharpness = 4,
        Gamma = 5,
        ColorEnable = 6,
        WhiteBalance = 7,
        BacklightCompensation = 8,
        Gain = 9
    }

    /// <summary>
    /// Tells whether an image quality property is set by the device or by hand.
    /// </summary>
    [Flags]
    internal enum VideoProcAmpFlags
    {
        Auto = 0x0001,
        Manual = 0x0002
    }
}
