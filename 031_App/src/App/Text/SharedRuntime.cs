/*
 * Builds a second assembly reference once, at type initialization, with the same name and version
 * as DefaultAssembly but a different second string, along with one shared instance.
 */
using System;
using System.Reflection;

namespace App.Text
{
	internal class SharedRuntime : RemoteObject
	{
		private static readonly AssemblyReference sharedAssembly;
		private static SharedRuntime instance;

		internal SharedRuntime()
 			: base(SharedRuntime.sharedAssembly, new object[]{})
		{
		}

		static SharedRuntime()
		{
			SharedRuntime.sharedAssembly = new AssemblyReference(new System.Reflection.AssemblyName(StringTable.ΐΙ()), new System.Version(8, 0, 0, 0), StringTable.ΐΚ());
			// This must run after sharedAssembly is assigned, because the constructor passes that
			// field to the base class.
			SharedRuntime.instance = new SharedRuntime();
		}
	}
}
