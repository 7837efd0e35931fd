// Stand-in for the capture filter of a camera (what binding the camera's moniker gives): its capture pin's
// stream configuration (IAMStreamConfig) and its camera control and image quality settings
// (IAMCameraControl, IAMVideoProcAmp), all on the one camera. It has no property pages.
using System;
using System.Drawing;

using Interop;
using Vintasoft.Imaging.Media.Video;

namespace DirectShow
{
	internal sealed class CameraFilter : IBaseFilter, IStreamConfig, ICameraControl, IVideoProcAmp
	{
		/// <summary>
		/// The size of VIDEO_STREAM_CONFIG_CAPS, the block GetStreamCaps fills.
		/// </summary>
		const int StreamConfigCapsSize = 128;

		internal readonly Camera Camera;

		internal CameraFilter(Camera camera)
		{
			Camera = camera;
		}

		#region IStreamConfig

		public int SetFormat(AMMediaType pmt)
		{
			Size size = Camera.SizeOf(pmt);
			if (Array.IndexOf(Camera.Sizes, size) < 0)
				return Camera.VFW_E_INVALIDMEDIATYPE;
			lock (Camera)
				Camera.CurrentSize = size;
			return Camera.S_OK;
		}

		public int GetFormat(out AMMediaType pmt)
		{
			lock (Camera)
				pmt = Camera.MediaType(Camera.CurrentSize);
			return Camera.S_OK;
		}

		public int GetNumberOfCapabilities(out int piCount, out int piSize)
		{
			piCount = Camera.Sizes.Length;
			piSize = StreamConfigCapsSize;
			return Camera.S_OK;
		}

		/// <summary>
		/// Only the GUID at the start of the caps block is written; a real capture pin also fills
		/// in the sizes and frame intervals of VIDEO_STREAM_CONFIG_CAPS.
		/// </summary>
		public int GetStreamCaps(int iIndex, out AMMediaType ppmt, IntPtr pSCC)
		{
			ppmt = null;
			if (iIndex < 0 || iIndex >= Camera.Sizes.Length)
				return Camera.S_FALSE;
			if (pSCC == IntPtr.Zero)
				return Camera.E_POINTER;
			// the caps block starts with the format type of the media type
			System.Runtime.InteropServices.Marshal.StructureToPtr(DirectShowGuids.VideoInfo, pSCC, false);
			ppmt = Camera.MediaType(Camera.Sizes[iIndex]);
			return Camera.S_OK;
		}

		#endregion

		#region ICameraControl, IVideoProcAmp

		public int GetRange(CameraControlProperty Property, out int pMin, out int pMax, out int pSteppingDelta, out int pDefault, out CameraControlFlags pCapsFlags)
		{
			bool canAuto;
			int result = GetRange(Camera.CameraControlSetting(Property), out pMin, out pMax, out pSteppingDelta, out pDefault, out canAuto);
			pCapsFlags = canAuto ? CameraControlFlags.Auto | CameraControlFlags.Manual : CameraControlFlags.Manual;
			return result;
		}

		public int Set(CameraControlProperty Property, int lValue, CameraControlFlags Flags)
		{
			return Set(Camera.CameraControlSetting(Property), lValue, Flags == CameraControlFlags.Auto);
		}

		public int Get(CameraControlProperty Property, out int lValue, out CameraControlFlags Flags)
		{
			bool auto;
			int result = Get(Camera.CameraControlSetting(Property), out lValue, out auto);
			Flags = auto ? CameraControlFlags.Auto : CameraControlFlags.Manual;
			return result;
		}

		public int GetRange(VideoProcAmpProperty Property, out int pMin, out int pMax, out int pSteppingDelta, out int pDefault, out VideoProcAmpFlags pCapsFlags)
		{
			bool canAuto;
			int result = GetRange(Camera.VideoProcAmpSetting(Property), out pMin, out pMax, out pSteppingDelta, out pDefault, out canAuto);
			pCapsFlags = canAuto ? VideoProcAmpFlags.Auto | VideoProcAmpFlags.Manual : VideoProcAmpFlags.Manual;
			return result;
		}

		public int Set(VideoProcAmpProperty Property, int lValue, VideoProcAmpFlags Flags)
		{
			return Set(Camera.VideoProcAmpSetting(Property), lValue, Flags == VideoProcAmpFlags.Auto);
		}

		public int Get(VideoProcAmpProperty Property, out int lValue, out VideoProcAmpFlags Flags)
		{
			bool auto;
			int result = Get(Camera.VideoProcAmpSetting(Property), out lValue, out auto);
			Flags = auto ? VideoProcAmpFlags.Auto : VideoProcAmpFlags.Manual;
			return result;
		}

		int GetRange(Setting setting, out int min, out int max, out int step, out int defaultValue, out bool canAuto)
		{
			min = max = step = defaultValue = 0;
			canAuto = false;
			if (setting == null)
				return Camera.E_PROP_ID_UNSUPPORTED;
			min = setting.Min;
			max = setting.Max;
			step = setting.Step;
			defaultValue = setting.Default;
			canAuto = setting.CanAuto;
			return Camera.S_OK;
		}

		int Set(Setting setting, int value, bool auto)
		{
			if (setting == null)
				return Camera.E_PROP_ID_UNSUPPORTED;
			lock (Camera)
				return setting.Set(value, auto);
		}

		int Get(Setting setting, out int value, out bool auto)
		{
			value = 0;
			auto = false;
			if (setting == null)
				return Camera.E_PROP_ID_UNSUPPORTED;
			lock (Camera)
			{
				value = setting.Value;
				auto = setting.Auto;
			}
			return Camera.S_OK;
		}

		#endregion

		#region IBaseFilter (not called)

		/// <summary>
		/// Every IBaseFilter method returns E_NOTIMPL, whereas a real capture filter reports its
		/// class, state and pins and runs, pauses and stops.
		/// </summary>
		public int GetClassID(out Guid pClassID) { pClassID = Guid.Empty; return Camera.E_NOTIMPL; }
		public int Stop() { return Camera.E_NOTIMPL; }
		public int Pause() { return Camera.E_NOTIMPL; }
		public int Run(long tStart) { return Camera.E_NOTIMPL; }
		public int GetState(int dwMilliSecsTimeout, out FilterState filtState) { filtState = FilterState.Inactive; return Camera.E_NOTIMPL; }
		public int SetSyncSource(IntPtr pClock) { return Camera.E_NOTIMPL; }
		public int GetSyncSource(out IntPtr pClock) { pClock = IntPtr.Zero; return Camera.E_NOTIMPL; }
		public int EnumPins(out IItemEnumerator ppEnum) { ppEnum = null; return Camera.E_NOTIMPL; }
		public int FindPin(string Id, out IPin ppPin) { ppPin = null; return Camera.E_NOTIMPL; }
		public int QueryFilterInfo(out FilterInfo pInfo) { pInfo = new FilterInfo(); return Camera.E_NOTIMPL; }

		#endregion
	}
}
