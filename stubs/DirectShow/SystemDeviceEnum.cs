// Stand-in for the DirectShow system device enumerator (CLSID_SystemDeviceEnum) and the device monikers it
// gives: the video input category holds the one camera; its moniker binds to the camera's capture filter
// and to a property bag with the camera's "FriendlyName" and "DevicePath". Other categories are empty.
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

using Interop;
using Vintasoft.Imaging.Media.Video;

namespace DirectShow
{
	[Guid("62BE5D10-60EB-11d0-BD3B-00A0C911CE86")]
	internal sealed class SystemDeviceEnum : ICategoryEnumerator
	{
		public int CreateClassEnumerator(Guid pType, out IEnumMoniker ppEnumMoniker, int dwFlags)
		{
			if (pType != DirectShowGuids.VideoInputDeviceCategory)
			{
				ppEnumMoniker = null;
				return Camera.S_FALSE;
			}
			ppEnumMoniker = new DeviceEnumerator(new IMoniker[] { new DeviceMoniker(Camera.Device) });
			return Camera.S_OK;
		}
	}

	internal sealed class DeviceEnumerator : IEnumMoniker
	{
		readonly IMoniker[] monikers;
		int next;

		internal DeviceEnumerator(IMoniker[] monikers)
		{
			this.monikers = monikers;
		}

		public int Next(int celt, IMoniker[] rgelt, IntPtr pceltFetched)
		{
			int fetched = 0;
			while (fetched < celt && next < monikers.Length)
				rgelt[fetched++] = monikers[next++];
			if (pceltFetched != IntPtr.Zero)
				Marshal.WriteInt32(pceltFetched, fetched);
			return fetched == celt ? Camera.S_OK : Camera.S_FALSE;
		}

		/// <summary>
		/// Skip, Reset and Clone throw, unlike the system enumerator's own, so this list can be
		/// walked only once, with Next.
		/// </summary>
		public int Skip(int celt) { throw new NotImplementedException(); }
		public void Reset() { throw new NotImplementedException(); }
		public void Clone(out IEnumMoniker ppenum) { throw new NotImplementedException(); }
	}

	internal sealed class DeviceMoniker : IMoniker
	{
		readonly Camera camera;

		internal DeviceMoniker(Camera camera)
		{
			this.camera = camera;
		}

		public void BindToObject(IBindCtx pbc, IMoniker pmkToLeft, ref Guid riidResult, out object ppvResult)
		{
			if (riidResult != typeof(IBaseFilter).GUID)
				throw new COMException(null, Camera.E_NOINTERFACE);
			ppvResult = new CameraFilter(camera);
		}

		public void BindToStorage(IBindCtx pbc, IMoniker pmkToLeft, ref Guid riid, out object ppvObj)
		{
			if (riid != typeof(IPropertyAccessor).GUID)
				throw new COMException(null, Camera.E_NOINTERFACE);
			ppvObj = new DevicePropertyBag(camera);
		}

		#region Not called

		public void Reduce(IBindCtx pbc, int dwReduceHowFar, ref IMoniker ppmkToLeft, out IMoniker ppmkReduced) { throw new NotImplementedException(); }
		public void ComposeWith(IMoniker pmkRight, bool fOnlyIfNotGeneric, out IMoniker ppmkComposite) { throw new NotImplementedException(); }
		public void Enum(bool fForward, out IEnumMoniker ppenumMoniker) { throw new NotImplementedException(); }
		public int IsEqual(IMoniker pmkOtherMoniker) { throw new NotImplementedException(); }
		public void Hash(out int pdwHash) { throw new NotImplementedException(); }
		public int IsRunning(IBindCtx pbc, IMoniker pmkToLeft, IMoniker pmkNewlyRunning) { throw new NotImplementedException(); }
		public void GetTimeOfLastChange(IBindCtx pbc, IMoniker pmkToLeft, out System.Runtime.InteropServices.ComTypes.FILETIME pFileTime) { throw new NotImplementedException(); }
		public void Inverse(out IMoniker ppmk) { throw new NotImplementedException(); }
		public void CommonPrefixWith(IMoniker pmkOther, out IMoniker ppmkPrefix) { throw new NotImplementedException(); }
		public void RelativePathTo(IMoniker pmkOther, out IMoniker ppmkRelPath) { throw new NotImplementedException(); }
		public void GetDisplayName(IBindCtx pbc, IMoniker pmkToLeft, out string ppszDisplayName) { throw new NotImplementedException(); }
		public void ParseDisplayName(IBindCtx pbc, IMoniker pmkToLeft, string pszDisplayName, out int pchEaten, out IMoniker ppmkOut) { throw new NotImplementedException(); }
		public int IsSystemMoniker(out int pdwMksys) { throw new NotImplementedException(); }
		public void GetClassID(out Guid pClassID) { throw new NotImplementedException(); }
		public int IsDirty() { throw new NotImplementedException(); }
		public void Load(IStream pStm) { throw new NotImplementedException(); }
		public void Save(IStream pStm, bool fClearDirty) { throw new NotImplementedException(); }
		public void GetSizeMax(out long pcbSize) { throw new NotImplementedException(); }

		#endregion
	}

	internal sealed class DevicePropertyBag : IPropertyAccessor
	{
		readonly Camera camera;

		internal DevicePropertyBag(Camera camera)
		{
			this.camera = camera;
		}

		public int Read(string pszPropName, out object pVar, IErrorLog pErrorLog)
		{
			if (pszPropName == "FriendlyName")
				pVar = camera.FriendlyName;
			else if (pszPropName == "DevicePath")
				pVar = camera.DevicePath;
			else
			{
				pVar = null;
				return Camera.E_INVALIDARG;
			}
			return Camera.S_OK;
		}

		public int Write(string pszPropName, ref object pVar) { return Camera.E_NOTIMPL; }
	}
}
