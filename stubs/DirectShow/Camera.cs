// Stand-in for a video capture device (a USB camera and its driver) as DirectShow shows it. There is one
// camera; it draws its frames itself: a colour gradient with a bar that moves one step a frame, shifted by
// the brightness setting. It captures 24-bit RGB in three sizes and keeps its camera control and image
// quality settings like a driver does, refusing values out of range.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;

using Interop;
using Vintasoft.Imaging.Media.Video;

namespace DirectShow
{
	internal sealed class Camera
	{
		internal const int S_OK = 0;
		internal const int S_FALSE = 1;
		internal const int E_NOTIMPL = unchecked((int)0x80004001);
		internal const int E_NOINTERFACE = unchecked((int)0x80004002);
		internal const int E_POINTER = unchecked((int)0x80004003);
		internal const int E_INVALIDARG = unchecked((int)0x80070057);
		internal const int E_PROP_ID_UNSUPPORTED = unchecked((int)0x80070490);
		internal const int VFW_E_INVALIDMEDIATYPE = unchecked((int)0x80040200);
		internal const int VFW_E_NOT_CONNECTED = unchecked((int)0x80040209);
		internal const int VFW_E_CANNOT_CONNECT = unchecked((int)0x80040217);
		internal const int VFW_E_NOT_IN_GRAPH = unchecked((int)0x8004025F);

		/// <summary>
		/// The one camera of the system.
		/// </summary>
		internal static readonly Camera Device = new Camera();

		internal readonly string FriendlyName = "DirectShow stand-in camera";
		internal readonly string DevicePath = @"\\?\usb#vid_0000&pid_0000#standin#{65e8773d-8f56-11d0-a3b9-00a0c9223196}\global";

		/// <summary>
		/// The frame sizes the camera captures in; the first is its format until another is set.
		/// </summary>
		internal readonly Size[] Sizes = { new Size(640, 480), new Size(320, 240), new Size(160, 120) };

		internal Size CurrentSize;

		/// <summary>
		/// The settings the camera supports, by CameraControlProperty; the others are unsupported.
		/// </summary>
		readonly Dictionary<CameraControlProperty, Setting> cameraControl = new Dictionary<CameraControlProperty, Setting>();

		/// <summary>
		/// The settings the camera supports, by VideoProcAmpProperty; the others are unsupported.
		/// </summary>
		readonly Dictionary<VideoProcAmpProperty, Setting> videoProcAmp = new Dictionary<VideoProcAmpProperty, Setting>();

		Camera()
		{
			CurrentSize = Sizes[0];
			cameraControl[CameraControlProperty.Zoom] = new Setting(100, 400, 1, 100, false);
			cameraControl[CameraControlProperty.Focus] = new Setting(0, 250, 5, 0, true);
			cameraControl[CameraControlProperty.Exposure] = new Setting(-11, -2, 1, -6, true);
			videoProcAmp[VideoProcAmpProperty.Brightness] = new Setting(-64, 64, 1, 0, false);
			videoProcAmp[VideoProcAmpProperty.Contrast] = new Setting(0, 100, 1, 32, false);
			videoProcAmp[VideoProcAmpProperty.Saturation] = new Setting(0, 100, 1, 64, false);
			videoProcAmp[VideoProcAmpProperty.Sharpness] = new Setting(0, 6, 1, 2, false);
			videoProcAmp[VideoProcAmpProperty.Gamma] = new Setting(72, 500, 1, 100, false);
			videoProcAmp[VideoProcAmpProperty.WhiteBalance] = new Setting(2800, 6500, 10, 4600, true);
			videoProcAmp[VideoProcAmpProperty.BacklightCompensation] = new Setting(0, 2, 1, 1, false);
			videoProcAmp[VideoProcAmpProperty.Gain] = new Setting(0, 100, 1, 0, false);
		}

		internal Setting CameraControlSetting(CameraControlProperty property)
		{
			Setting setting;
			cameraControl.TryGetValue(property, out setting);
			return setting;
		}

		internal Setting VideoProcAmpSetting(VideoProcAmpProperty property)
		{
			Setting setting;
			videoProcAmp.TryGetValue(property, out setting);
			return setting;
		}

		internal static int Stride(Size size)
		{
			return (size.Width * 3 + 3) & ~3;
		}

		/// <summary>
		/// The media type of a frame size: video, 24-bit RGB, rows bottom-up. The caller owns the format block.
		/// </summary>
		internal static AMMediaType MediaType(Size size)
		{
			VideoInfoHeader header = new VideoInfoHeader();
			header.AvgTimePerFrame = 333333;
			header.BmiHeader.Size = Marshal.SizeOf(typeof(BitmapInfoHeader));
			header.BmiHeader.Width = size.Width;
			header.BmiHeader.Height = size.Height;
			header.BmiHeader.Planes = 1;
			header.BmiHeader.BitCount = 24;
			header.BmiHeader.ImageSize = Stride(size) * size.Height;

			AMMediaType mediaType = new AMMediaType();
			mediaType.MajorType = DirectShowGuids.Video;
			mediaType.SubType = DirectShowGuids.RGB24;
			mediaType.FixedSizeSamples = true;
			mediaType.SampleSize = header.BmiHeader.ImageSize;
			mediaType.FormatType = DirectShowGuids.VideoInfo;
			mediaType.FormatSize = Marshal.SizeOf(typeof(VideoInfoHeader));
			mediaType.FormatPtr = Marshal.AllocCoTaskMem(mediaType.FormatSize);
			Marshal.StructureToPtr(header, mediaType.FormatPtr, false);
			return mediaType;
		}

		/// <summary>
		/// The frame size of a media type, or an empty size when it is no 24-bit RGB video type.
		/// </summary>
		internal static Size SizeOf(AMMediaType mediaType)
		{
			if (mediaType == null || mediaType.SubType != DirectShowGuids.RGB24 || mediaType.FormatPtr == IntPtr.Zero)
				return Size.Empty;
			BitmapInfoHeader header;
			if (mediaType.FormatType == DirectShowGuids.VideoInfo)
				header = ((VideoInfoHeader)Marshal.PtrToStructure(mediaType.FormatPtr, typeof(VideoInfoHeader))).BmiHeader;
			else if (mediaType.FormatType == DirectShowGuids.VideoInfo2)
				header = ((VideoInfoHeader2)Marshal.PtrToStructure(mediaType.FormatPtr, typeof(VideoInfoHeader2))).BmiHeader;
			else
				return Size.Empty;
			return header.BitCount == 24 ? new Size(header.Width, header.Height) : Size.Empty;
		}

		/// <summary>
		/// Draws frame number <paramref name="frame"/> of the given size, bottom row first.
		/// </summary>
		internal byte[] DrawFrame(Size size, int frame)
		{
			int stride = Stride(size);
			byte[] pixels = new byte[stride * size.Height];
			int brightness;
			lock (this)
				brightness = videoProcAmp[VideoProcAmpProperty.Brightness].Value;
			int bar = (frame * 4) % size.Width;
			for (int y = 0; y < size.Height; y++)
			{
				int row = (size.Height - 1 - y) * stride;
				for (int x = 0; x < size.Width; x++)
				{
					int i = row + x * 3;
					bool onBar = x >= bar && x < bar + 4;
					pixels[i] = Clamp((onBar ? 255 : frame * 8 % 256) + brightness);
					pixels[i + 1] = Clamp((onBar ? 255 : y * 255 / size.Height) + brightness);
					pixels[i + 2] = Clamp((onBar ? 255 : x * 255 / size.Width) + brightness);
				}
			}
			return pixels;
		}

		static byte Clamp(int value)
		{
			return (byte)Math.Max(0, Math.Min(255, value));
		}
	}

	/// <summary>
	/// A setting of the camera: its range, step, default, value and whether the camera sets it itself.
	/// </summary>
	internal sealed class Setting
	{
		internal readonly int Min, Max, Step, Default;
		internal readonly bool CanAuto;
		internal int Value;
		internal bool Auto;

		internal Setting(int min, int max, int step, int defaultValue, bool auto)
		{
			Min = min;
			Max = max;
			Step = step;
			Default = defaultValue;
			Value = defaultValue;
			CanAuto = auto;
			Auto = auto;
		}

		/// <summary>
		/// Sets the value as a driver does: a value out of range, or auto mode where the camera has none,
		/// is refused with E_INVALIDARG.
		/// </summary>
		internal int Set(int value, bool auto)
		{
			if (value < Min || value > Max || (auto && !CanAuto))
				return Camera.E_INVALIDARG;
			Value = value;
			Auto = auto;
			return Camera.S_OK;
		}
	}
}
