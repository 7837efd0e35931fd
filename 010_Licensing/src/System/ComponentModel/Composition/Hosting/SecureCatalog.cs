/*
 * Builds a MEF catalog from the DLLs in each subdirectory of the given path whose name starts with
 * "plugins", admitting only assemblies whose public-key token matches a fixed value and whose
 * strong-name signature verifies. Each accepted file becomes an AssemblyCatalog inside a private
 * AggregateCatalog. Parts and GetExports simply forward to that aggregate, so all filtering
 * happens once, in the constructor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Primitives;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Licensing;

namespace System.ComponentModel.Composition.Hosting
{
	public class SecureCatalog : ComposablePartCatalog
	{
		private const string publicKeyToken = "95c9e5a76aa8976e";

		private readonly AggregateCatalog _catalogs = new AggregateCatalog();

		public SecureCatalog(string path)
		{
			foreach (DirectoryInfo item in new DirectoryInfo(path).EnumerateDirectories("plugins*"))
			{
				string[] files = Directory.GetFiles(item.FullName, "*.dll");
				for (int i = 0; i < files.Length; i++)
				{
					string text = files[i];
					Localizer.LogDebug($"SecureCatalog: opening assembly '{Path.GetFileName(text)}'.");
					AssemblyName assemblyName = null;
					try
					{
						// GetAssemblyName reads the manifest without loading the assembly; if it
						// throws, assemblyName stays null and the file is skipped.
						assemblyName = AssemblyName.GetAssemblyName(text);
					}
					catch (ArgumentException ex)
					{
						Localizer.LogDebug($"SecureCatalog: '{Path.GetFileName(text)}' does not contain a manifest; {ex}");
					}
					catch (BadImageFormatException)
					{
						Localizer.LogDebug($"SecureCatalog: '{Path.GetFileName(text)}' is not .NET assembly.");
					}
					Localizer.LogDebug($"SecureCatalog: '{Path.GetFileName(text)}' is .NET assembly.");
					// Assemblies without a public key are skipped silently, with no log entry.
					if (assemblyName != null && assemblyName.GetPublicKey() != null)
					{
						// The token bytes become lowercase hex, so {0x0A, 0xFF} gives "0aff".
						string text2 = ToStringBase16(assemblyName.GetPublicKeyToken());
						if (text2.ToLower() == "95c9e5a76aa8976e")
						{
							if (IsStrongNameSignatureValid(text))
							{
								Localizer.LogDebug($"SecureCatalog: '{Path.GetFileName(text)}' will be loaded.");
								_catalogs.Catalogs.Add(new AssemblyCatalog(text));
							}
							else
							{
								Localizer.LogDebug($"SecureCatalog: '{Path.GetFileName(text)}' strong-name signature is not valid.");
							}
						}
						else
						{
							Localizer.LogDebug($"SecureCatalog: '{Path.GetFileName(text)}' public key ({text2}) is not valid.");
						}
					}
				}
			}
		}

		[DllImport("mscoree.dll", CharSet = CharSet.Unicode)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool StrongNameSignatureVerificationEx(string wszFilePath, [MarshalAs(UnmanagedType.U1)] bool fForceVerification, [MarshalAs(UnmanagedType.U1)] out bool pfWasVerified);

		private static bool IsStrongNameSignatureValid(string filePath)
		{
			bool wasVerified;
			// Forcing verification means a file counts as valid only when the call succeeds and
			// also reports that verification really ran.
			return StrongNameSignatureVerificationEx(filePath, true, out wasVerified) && wasVerified;
		}

		public static string ToStringBase16(byte[] buffer)
		{
			// Each byte adds two hex digits; an empty array gives an empty string.
			return buffer.Aggregate(string.Empty, (string current, byte b) => current + b.ToString("x2"));
		}

		public override IQueryable<ComposablePartDefinition> Parts => _catalogs.Parts;

		public override IEnumerable<Tuple<ComposablePartDefinition, ExportDefinition>> GetExports(ImportDefinition definition)
		{
			return _catalogs.GetExports(definition);
		}
	}
}
