using System;
using System.Reflection;

namespace App.Text
{
	internal class ImagingRuntime : RemoteObject
	{
		private BarcodeOptions barcodeOptions;

		/// <summary>
		/// The component and option classes resolve their types from this same assembly reference.
		/// </summary>
		internal readonly static AssemblyReference DefaultAssembly = new AssemblyReference(new System.Reflection.AssemblyName(StringTable.ΐΙ()), new System.Version(8, 0, 0, 0), StringTable.ΐγ());

		internal ImagingRuntime()
 			: base(ImagingRuntime.DefaultAssembly, new object[]{})
		{
		}
	}
}
