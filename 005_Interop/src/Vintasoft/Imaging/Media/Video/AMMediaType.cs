using System;
using System.Runtime.InteropServices;

namespace Vintasoft.Imaging.Media.Video
{
    /// <summary>
    /// Describes the format of a media sample (the DirectShow AM_MEDIA_TYPE structure).
    /// </summary>
    /// <remarks>
    /// The format block (<see cref="FormatPtr"/>) and <see cref="UnkPtr"/> are owned by whoever
    /// received the type; the camera frees them with its DisposeAMMediaType method.
    /// </remarks>
    [StructLayout(LayoutKind.Sequential)]
    internal class AMMediaType
    {
        public Guid MajorType;

        public Guid SubType;

        [MarshalAs(UnmanagedType.Bool)]
        public bool FixedSizeSamples;

        [MarshalAs(UnmanagedType.Bool)]
        public bool TemporalCompression;

        public int SampleSize;

        /// <summary>
        /// Tells how the format block is laid out, e.g. <see cref="DirectShowGuids.VideoInfo"/>.
        /// </summary>
        public Guid FormatType;

        public IntPtr UnkPtr;

        public int FormatSize;

        public IntPtr FormatPtr;
    }

    /// <summary>
    /// A rectangle given by its edges (the Win32 RECT structure).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct VideoRect
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;
    }

    /// <summary>
    /// Describes the size and colour format of a device-independent bitmap (BITMAPINFOHEADER).
    /// </summary>
    /// <remarks>
    /// A positive height means the rows are stored bottom-up.
    /// </remarks>
    [StructLayout(LayoutKind.Sequential)]
    internal struct BitmapInfoHeader
    {
        public int Size;
        public int Width;
        public int Height;
        public short Planes;
        public short BitCount;
        public int Compression;
        public int ImageSize;
        public int XPelsPerMeter;
        public int YPelsPerMeter;
        public int ClrUsed;
        public int ClrImportant;
    }

    /// <summary>
    /// The format block of the <see cref="DirectShowGuids.VideoInfo"/> format type (VIDEOINFOHEADER).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct VideoInfoHeader
    {
        public VideoRect SrcRect;
        public VideoRect TargetRect;
        public int BitRate;
        public int BitErrorRate;
        public long AvgTimePerFrame;
        public BitmapInfoHeader BmiHeader;
    }

    /// <summary>
    /// The format block of the <see cref="DirectShowGuids.VideoInfo2"/> format type (VIDEOINFOHEADER2).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct VideoInfoHeader2
    {
        public VideoRect SrcRect;
        public VideoRect TargetRect;
        public int BitRate;
        public int BitErrorRate;
        public long AvgTimePerFrame;
        public int InterlaceFlags;
        public int CopyProtectFlags;
        public int PictAspectRatioX;
        public int PictAspectRatioY;
        public int ControlFlags;
        public int Reserved2;
        public BitmapInfoHeader BmiHeader;
    }
}
