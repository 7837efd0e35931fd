/*
 * Base for remote components whose class, named by className, lives in
 * ImagingRuntime.DefaultAssembly.
 */
namespace App.Text
{
	internal class ComponentObject : RemoteObject
	{
		protected ComponentObject(string className, params object[] ctorArgs)
 			: base(new AssemblyReference(ImagingRuntime.DefaultAssembly, className), ctorArgs)
		{
		}
	}
}
