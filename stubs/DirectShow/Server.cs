// Stand-in for the registration of the DirectShow COM servers (what regsvr32 does for quartz.dll, qcap.dll,
// qedit.dll and devenum.dll): Register writes, for each class of this stand-in, the InprocServer32 key of
// its CLSID with the values regasm writes for a managed server ("Class", "Assembly", "CodeBase"), by which
// Vintasoft.Imaging.Media finds it. Unregister removes the keys again.
using System;
using Microsoft.Win32;

namespace DirectShow
{
	public static class Server
	{
		static readonly Type[] classes = { typeof(FilterGraph), typeof(CaptureGraphBuilder2), typeof(SampleGrabber), typeof(SystemDeviceEnum) };

		public static void Register()
		{
			foreach (Type type in classes)
			{
				using (RegistryKey key = Registry.ClassesRoot.CreateSubKey(@"CLSID\{" + type.GUID + @"}\InprocServer32"))
				{
					key.SetValue("", "mscoree.dll");
					key.SetValue("ThreadingModel", "Both");
					key.SetValue("Class", type.FullName);
					key.SetValue("Assembly", type.Assembly.FullName);
					key.SetValue("CodeBase", type.Assembly.CodeBase);
				}
			}
		}

		public static void Unregister()
		{
			foreach (Type type in classes)
				Registry.ClassesRoot.DeleteSubKeyTree(@"CLSID\{" + type.GUID + "}", false);
		}
	}
}
