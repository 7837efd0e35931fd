using System;
using System.Runtime.InteropServices;

namespace Ocr.Interop
{
	/// <summary>
	/// Provides native methods.
	/// </summary>
	internal static class NativeMethods
	{
		/// <summary>
		/// Loads the specified module into the address space of the calling process.
		/// </summary>
		/// <param name="lpFileName">The name of the module.</param>
		/// <returns>
		/// If the function succeeds, the return value is a handle to the module.
		/// </returns>
		internal static IntPtr LoadLibrary(string lpFileName)
		{
			// Linux: dlopen with RTLD_NOW (2) in place of kernel32's LoadLibrary.
			return dlopen(lpFileName, 2);
		}

		[DllImport("libdl.so.2")]
		static extern IntPtr dlopen(string fileName, int flags);

		/// <summary>
		/// Retrieves the address of an exported function or variable from the specified dynamic-link library (DLL).
		/// </summary>
		/// <param name="hModule">A handle to the DLL module that contains the function or variable.</param>
		/// <param name="lpProcName">The function or variable name, or the function's ordinal value.</param>
		/// <returns>
		/// If the function succeeds, the return value is the address of the exported function or variable.
		/// If the function fails, the return value is <c>NULL</c>.
		/// </returns>
		[DllImport("libdl.so.2", EntryPoint = "dlsym")]
		internal static extern IntPtr GetProcAddress(IntPtr hModule, string lpProcName);

		/// <summary>
		/// Frees the loaded dynamic-link library (DLL) module and, if necessary, decrements its reference count.
		/// </summary>
		/// <param name="hLibModule">
		/// A handle to the loaded library module. The <c>LoadLibrary</c> or <c>GetModuleHandle</c> function
		/// returns this handle.
		/// </param>
		/// <returns>
		/// If the function succeeds, the return value is nonzero.
		/// If the function fails, the return value is zero.
		/// </returns>
		internal static bool FreeLibrary(IntPtr hLibModule)
		{
			return dlclose(hLibModule) == 0;
		}

		[DllImport("libdl.so.2")]
		static extern int dlclose(IntPtr handle);
	}
}
