// Stand-in for the DirectShow filter graph manager (CLSID_FilterGraph) and the capture graph builder
// (CLSID_CaptureGraphBuilder2). The builder connects a camera's capture pin to a sample grabber when the
// grabber accepts the camera's format; while the graph runs, a thread takes a frame of that format from
// the camera about 30 times a second and hands it to the grabber.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Threading;

using Interop;
using Vintasoft.Imaging.Media.Video;

namespace DirectShow
{
	[Guid("e436ebb3-524f-11ce-9f53-0020af0ba770")]
	internal sealed class FilterGraph : IGraphBuilder, IMediaControl
	{
		const int FrameInterval = 33;

		internal readonly List<IBaseFilter> Filters = new List<IBaseFilter>();
		CameraFilter source;
		SampleGrabber grabber;
		Thread streaming;
		ManualResetEvent stopped;

		public int AddFilter(IBaseFilter pFilter, string pName)
		{
			if (pFilter == null)
				return Camera.E_POINTER;
			Filters.Add(pFilter);
			return Camera.S_OK;
		}

		/// <summary>
		/// Records the stream from the camera's capture pin to the grabber.
		/// </summary>
		internal void Connect(CameraFilter camera, SampleGrabber sampleGrabber)
		{
			source = camera;
			grabber = sampleGrabber;
		}

		public int Run()
		{
			if (streaming != null || grabber == null)
				return Camera.S_OK;
			stopped = new ManualResetEvent(false);
			CameraFilter camera = source;
			SampleGrabber target = grabber;
			ManualResetEvent stop = stopped;
			streaming = new Thread(delegate ()
			{
				int frame = 0;
				do
				{
					target.Deliver(camera.Camera.DrawFrame(target.ConnectedSize, frame), frame * FrameInterval / 1000.0);
					frame++;
				}
				while (!stop.WaitOne(FrameInterval));
			});
			streaming.IsBackground = true;
			streaming.Start();
			return Camera.S_OK;
		}

		public int Stop()
		{
			if (streaming == null)
				return Camera.S_OK;
			stopped.Set();
			// a callback that stops the graph runs on the streaming thread, which can't wait for itself
			if (streaming != Thread.CurrentThread)
				streaming.Join();
			streaming = null;
			return Camera.S_OK;
		}

		public int Pause() { return Camera.E_NOTIMPL; }
	}

	[Guid("BF87B6E1-8C27-11d0-B3F0-00AA003761C5")]
	internal sealed class CaptureGraphBuilder2 : ICaptureGraphBuilder2
	{
		FilterGraph graph;

		public int SetFiltergraph(IGraphBuilder pfg)
		{
			graph = pfg as FilterGraph;
			return graph == null ? Camera.E_INVALIDARG : Camera.S_OK;
		}

		/// <summary>
		/// Gives the stream configuration of a camera's capture pin; the camera has no other interfaces
		/// on its pins.
		/// </summary>
		public int FindInterface(Guid pCategory, Guid pType, IBaseFilter pf, Guid riid, out object ppint)
		{
			ppint = null;
			if (!(pf is CameraFilter) || pCategory != DirectShowGuids.PinCategoryCapture || pType != DirectShowGuids.Video)
				return Camera.E_NOINTERFACE;
			if (riid != typeof(IStreamConfig).GUID)
				return Camera.E_NOINTERFACE;
			ppint = pf;
			return Camera.S_OK;
		}

		/// <summary>
		/// Connects the capture pin of a camera in the graph to a sample grabber in the graph, in the
		/// camera's current format.
		/// </summary>
		public int RenderStream(Guid PinCategory, Guid MediaType, object pSource, IBaseFilter pfCompressor, IBaseFilter pfRenderer)
		{
			CameraFilter camera = pSource as CameraFilter;
			SampleGrabber sampleGrabber = pfRenderer as SampleGrabber;
			if (graph == null || camera == null || sampleGrabber == null || pfCompressor != null
				|| PinCategory != DirectShowGuids.PinCategoryCapture || MediaType != DirectShowGuids.Video)
				return Camera.E_INVALIDARG;
			if (!graph.Filters.Contains(camera) || !graph.Filters.Contains(sampleGrabber))
				return Camera.VFW_E_NOT_IN_GRAPH;

			Size size;
			lock (camera.Camera)
				size = camera.Camera.CurrentSize;
			AMMediaType mediaType = Camera.MediaType(size);
			bool accepted = sampleGrabber.Accepts(mediaType);
			Marshal.FreeCoTaskMem(mediaType.FormatPtr);
			if (!accepted)
				return Camera.VFW_E_CANNOT_CONNECT;

			sampleGrabber.ConnectedSize = size;
			graph.Connect(camera, sampleGrabber);
			return Camera.S_OK;
		}

		public int GetFiltergraph(out IGraphBuilder ppfg) { ppfg = null; return Camera.E_NOTIMPL; }
		public int SetOutputFileName(Guid pType, string lpstrFile, out IBaseFilter ppf, out IntPtr ppSink) { ppf = null; ppSink = IntPtr.Zero; return Camera.E_NOTIMPL; }
	}
}
