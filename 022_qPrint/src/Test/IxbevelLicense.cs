/*
 * Registers license keys with the imaging SDK's global settings once per process. The key set
 * depends on whether the local machine reports a server edition of Windows. Init is the entry
 * point: it calls IsServerOS, which reads ProductType from WMI's Win32_OperatingSystem, and then
 * runs InitServer or InitClient. InitServer first overwrites the static key fields and User with
 * server values, then makes the same nine registration calls as InitClient. All state is static,
 * so the chosen keys and the inited flag are shared by every caller in the process.
 */
using System;
using System.Linq;
using Vintasoft.Imaging;
using System.Management;

namespace Test
{
	class IxbevelLicense
	{
		/// <summary>
		/// These fields start with the client key set. InitServer replaces them in place before
		/// registering, so their values after Init depend on which path ran.
		/// </summary>
		static string ImagingSDK = "<IMAGING-SDK-LICENSE-KEY>";
		static string AnnotSDK = "<ANNOTATION-SDK-LICENSE-KEY>";
		static string PdfReaderSDK = "<PDF-READER-SDK-LICENSE-KEY>";
		static string PdfWriterSDK = "<PDF-WRITER-SDK-LICENSE-KEY>";
		static string PdfVisualSDK = "<PDF-VISUAL-EDITOR-SDK-LICENSE-KEY>";
		static string Jbig2SDK = "<JBIG2-SDK-LICENSE-KEY>";
		static string Jpeg2000SDK = "<JPEG2000-SDK-LICENSE-KEY>";
		static string OcrSDK = "<OCR-SDK-LICENSE-KEY>";
		static string CleanupSDK = "<DOC-CLEANUP-SDK-LICENSE-KEY>";
		static string BarcodeReader = "<BARCODE-READER-LICENSE-KEY>";
		static string BarcodeWriter = "<BARCODE-WRITER-LICENSE-KEY>";
		/// <summary>
		/// Email and User are passed only to RegisterImaging. Only User changes on the server path;
		/// Email keeps this value.
		/// </summary>
		static string Email = "licensing@sample.example";
		static string User = "Sample Licensee";



		public static void InitServer()
		{
			User = "Sample Licensee (Servers)";
			ImagingSDK = "<SERVER-IMAGING-SDK-LICENSE-KEY>";
			AnnotSDK = "<SERVER-ANNOTATION-SDK-LICENSE-KEY>";
			PdfReaderSDK = "<SERVER-PDF-READER-SDK-LICENSE-KEY>";
			PdfWriterSDK = "<SERVER-PDF-WRITER-SDK-LICENSE-KEY>";
			PdfVisualSDK = "<SERVER-PDF-VISUAL-EDITOR-SDK-LICENSE-KEY>";
			Jbig2SDK = "<SERVER-JBIG2-SDK-LICENSE-KEY>";
			Jpeg2000SDK = "<SERVER-JPEG2000-SDK-LICENSE-KEY>";
			OcrSDK = "<SERVER-OCR-SDK-LICENSE-KEY>";
			CleanupSDK = "<SERVER-DOC-CLEANUP-SDK-LICENSE-KEY>";
			BarcodeReader = "<SERVER-BARCODE-READER-LICENSE-KEY>";
			BarcodeWriter = "<SERVER-BARCODE-WRITER-LICENSE-KEY>";
			
			// RegisterImaging is the only call that takes the user and e-mail along with its key;
			// each other registration takes just its own key.
			ImagingGlobalSettings.RegisterImaging(User, Email, ImagingSDK);
			ImagingGlobalSettings.RegisterPdfReader(PdfReaderSDK);
			ImagingGlobalSettings.RegisterPdfWriter(PdfWriterSDK);
			ImagingGlobalSettings.RegisterJbig2(Jbig2SDK);
			ImagingGlobalSettings.RegisterJpeg2000(Jpeg2000SDK);
			ImagingGlobalSettings.RegisterOcr(OcrSDK);
			ImagingGlobalSettings.RegisterDocCleanup(CleanupSDK);
			ImagingGlobalSettings.RegisterPdfVisualEditor(PdfVisualSDK);
			ImagingGlobalSettings.RegisterAnnotation(AnnotSDK);
		}

		public static void InitClient()
		{
			
			ImagingGlobalSettings.RegisterImaging(User, Email, ImagingSDK);
			ImagingGlobalSettings.RegisterPdfReader(PdfReaderSDK);
			ImagingGlobalSettings.RegisterPdfWriter(PdfWriterSDK);
			ImagingGlobalSettings.RegisterJbig2(Jbig2SDK);
			ImagingGlobalSettings.RegisterJpeg2000(Jpeg2000SDK);
			ImagingGlobalSettings.RegisterOcr(OcrSDK);
			ImagingGlobalSettings.RegisterDocCleanup(CleanupSDK);
			ImagingGlobalSettings.RegisterPdfVisualEditor(PdfVisualSDK);
			ImagingGlobalSettings.RegisterAnnotation(AnnotSDK);
		}

		public static bool IsServerOS()
		{
			// The local machine name makes the WMI scope path \\NAME\root\CIMV2, so the query
			// targets this machine through the remote-style path.
			return IsServerOS(Environment.MachineName);
		}

		private static bool IsServerOS(string computerName)
		{
			try
			{
				ConnectionOptions connectionOptions = new ConnectionOptions() { EnablePrivileges = true, Impersonation = ImpersonationLevel.Impersonate };
				ManagementScope managementScope = new ManagementScope(String.Format(@"\\{0}\root\CIMV2", computerName), connectionOptions);
				ObjectQuery objectQuery = new ObjectQuery("SELECT * FROM Win32_OperatingSystem");
				using (var managementObjectSearcher = new ManagementObjectSearcher(managementScope, objectQuery))
				{
					using (ManagementObjectCollection managementObjectCollection = managementObjectSearcher.Get())
					{
						// Exactly one OS instance is expected. Any other count throws, and the
						// catch below turns that into false.
						if (managementObjectCollection.Count != 1)
						{
							throw new ManagementException();
						}

						ManagementObject managementObject = managementObjectCollection.OfType<ManagementObject>().First();
						// ProductType 1 (workstation) gives false, and 2 or 3 gives true. Any
						// other value throws and ends as false.
						switch ((uint)managementObject.Properties["ProductType"].Value)
						{
							case 1: // Workstation
								return false;
							case 2: // Domain Controller
								return true;
							case 3: // Server
								return true;
							default:
								throw new ManagementException();
						}
					}
				}
			}
			catch
			{
				// Every failure yields false, including access errors, a missing property and a
				// failed cast. In those cases the client key set is used.
				return false;
			}
		}
		/// <summary>
		/// Shared guard for Init. Once it is true, later Init calls return at once.
		/// </summary>
		static bool inited = false;
		public static void Init()
		{
			try
			{
				if (inited) return;

				if (IsServerOS())
					InitServer();
				else
					InitClient();
			}
			finally
			{
				// Because this runs in finally, inited becomes true even if a registration call
				// throws, so a later Init does not retry.
				inited = true;
			}
		}
	}
}
