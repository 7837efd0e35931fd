using System;
using System.Reflection;
using System.Runtime.InteropServices;

using Microsoft.Win32;

namespace Interop
{
    /// <summary>
    /// The filter graph manager (CLSID_FilterGraph).
    /// </summary>
    [ComImport, Guid("e436ebb3-524f-11ce-9f53-0020af0ba770")]
    internal class FilterGraph
    {
    }

    /// <summary>
    /// The capture graph builder (CLSID_CaptureGraphBuilder2).
    /// </summary>
    [ComImport, Guid("BF87B6E1-8C27-11d0-B3F0-00AA003761C5")]
    internal class CaptureGraphBuilder2
    {
    }

    /// <summary>
    /// The sample grabber filter (CLSID_SampleGrabber).
    /// </summary>
    [ComImport, Guid("C1F400A0-3F08-11d3-9F0B-006008039E37")]
    internal class SampleGrabber
    {
    }

    /// <summary>
    /// The system device enumerator (CLSID_SystemDeviceEnum).
    /// </summary>
    [ComImport, Guid("62BE5D10-60EB-11d0-BD3B-00A0C911CE86")]
    internal class CreateDevEnum
    {
    }

    /// <summary>
    /// Creates and releases the COM objects of the camera.
    /// </summary>
    /// <remarks>
    /// A class is found by its CLSID. Where the CLSID is registered with a managed server (the
    /// "Class" and "CodeBase" or "Assembly" values that regasm writes under InprocServer32), the
    /// object comes from that assembly, as COM activation does for managed servers; this is also
    /// how the classes are reached where COM itself does not exist (Mono on Linux). Any other
    /// class is created through COM.
    /// </remarks>
    internal static class ComServer
    {
        /// <summary>
        /// Creates an object of the specified COM class.
        /// </summary>
        /// <param name="coClass">A class that carries the CLSID in its Guid attribute.</param>
        internal static object Create(Type coClass)
        {
            using (RegistryKey server = Registry.ClassesRoot.OpenSubKey(@"CLSID\{" + coClass.GUID + @"}\InprocServer32"))
            {
                string className = server == null ? null : server.GetValue("Class") as string;
                if (className != null)
                {
                    string codeBase = server.GetValue("CodeBase") as string;
                    Assembly assembly = codeBase != null ? Assembly.LoadFrom(new Uri(codeBase).LocalPath) : Assembly.Load((string)server.GetValue("Assembly"));
                    return assembly.CreateInstance(className);
                }
            }
            return Activator.CreateInstance(coClass);
        }

        /// <summary>
        /// Releases a COM object; an object of a managed server is left to the garbage collector.
        /// </summary>
        /// <returns>The new reference count of the wrapper; 0 for a managed object.</returns>
        internal static int Release(object o)
        {
            return Marshal.IsComObject(o) ? Marshal.ReleaseComObject(o) : 0;
        }
    }
}
