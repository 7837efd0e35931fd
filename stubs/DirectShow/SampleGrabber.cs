// Stand-in for the DirectShow sample grabber filter (CLSID_SampleGrabber): it accepts the media type set on
// it, takes the type of the stream it is connected to, and hands every frame of the running graph to its
// callback (the buffer callback; the sample callback needs media samples, which this stand-in has none of).
using System;
using System.Drawing;
using System.Runtime.InteropServices;

using Interop;
using Vintasoft.Imaging.Media.Video;

namespace DirectShow
{
	[Guid("C1F400A0-3F08-11d3-9F0B-006008039E37")]
	internal sealed class SampleGrabber : ISampleBufferControl, IBaseFilter
	{
		Guid majorType, subType, formatType;
		ISampleCallback callback;
		int callbackMethod;

		/// <summary>
		/// The frame size of the connected stream; empty while not connected.
		/// </summary>
		internal Size ConnectedSize;

		public int SetMediaType(AMMediaType pmt)
		{
			if (pmt == null)
				return Camera.E_POINTER;
			majorType = pmt.MajorType;
			subType = pmt.SubType;
			formatType = pmt.FormatType;
			return Camera.S_OK;
		}

		/// <summary>
		/// Tells whether a stream of this type may connect: an empty part of the set type accepts any.
		/// </summary>
		internal bool Accepts(AMMediaType mediaType)
		{
			return (majorType == Guid.Empty || majorType == mediaType.MajorType)
				&& (subType == Guid.Empty || subType == mediaType.SubType)
				&& (formatType == Guid.Empty || formatType == mediaType.FormatType);
		}

		public int GetConnectedMediaType(AMMediaType pmt)
		{
			if (ConnectedSize.IsEmpty)
				return Camera.VFW_E_NOT_CONNECTED;
			AMMediaType connected = Camera.MediaType(ConnectedSize);
			pmt.MajorType = connected.MajorType;
			pmt.SubType = connected.SubType;
			pmt.FixedSizeSamples = connected.FixedSizeSamples;
			pmt.TemporalCompression = connected.TemporalCompression;
			pmt.SampleSize = connected.SampleSize;
			pmt.FormatType = connected.FormatType;
			pmt.UnkPtr = IntPtr.Zero;
			pmt.FormatSize = connected.FormatSize;
			pmt.FormatPtr = connected.FormatPtr;
			return Camera.S_OK;
		}

		public int SetCallback(ISampleCallback pCallback, int WhichMethodToCallback)
		{
			if (WhichMethodToCallback != 0 && WhichMethodToCallback != 1)
				return Camera.E_INVALIDARG;
			callback = pCallback;
			callbackMethod = WhichMethodToCallback;
			return Camera.S_OK;
		}

		/// <summary>
		/// Hands a frame to the buffer callback; the buffer is valid only during the call.
		/// </summary>
		internal void Deliver(byte[] frame, double sampleTime)
		{
			ISampleCallback target = callback;
			if (target == null || callbackMethod != 1)
				return;
			IntPtr buffer = Marshal.AllocCoTaskMem(frame.Length);
			try
			{
				Marshal.Copy(frame, 0, buffer, frame.Length);
				target.BufferCB(sampleTime, buffer, frame.Length);
			}
			finally
			{
				Marshal.FreeCoTaskMem(buffer);
			}
		}

		#region Not called

		public int SetOneShot(bool OneShot) { return Camera.E_NOTIMPL; }
		public int SetBufferSamples(bool BufferThem) { return Camera.E_NOTIMPL; }
		public int GetCurrentBuffer(ref int pBufferSize, IntPtr pBuffer) { return Camera.E_NOTIMPL; }
		public int GetCurrentSample(out IMediaSample ppSample) { ppSample = null; return Camera.E_NOTIMPL; }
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
