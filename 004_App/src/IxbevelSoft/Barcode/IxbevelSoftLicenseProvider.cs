using System;
using System.IO;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Reflection;
using System.Globalization;
using System.Net;
using System.Web;
using System.Windows.Forms;
namespace IxbevelSoft.Barcode
{
	 /// <summary>
	 /// Provides possibility to manage the licensing.
	 /// </summary>
    public class IxbevelSoftLicenseProvider : LicenseProvider
    {
		
		/// <summary>
		/// Structure, that contains the license options.
		/// </summary>
		[ Serializable ]
		internal struct o
		{
			// FIELDS
			public string cx;
			public string cy;
			public string cz;
			public string da;
		}
		
		/// <summary>
		/// For the license key storage.
		/// </summary>
		private LicenseData cachedLicense = null;
		
		/// <summary>
		/// Returns a license object.
		/// </summary>
		public override License GetLicense(LicenseContext context, 
			Type type, 
			object instance, 
			bool allowExceptions)
		{
			// DECLARE VARIABLES
			//
			LicenseData license = null;
			string licenseKey = null;
			string licensePath = null;
			
			// CHECK PARAMETERS
			if (context == null || type == null)
				return null;
			
			// CHECK EARLY GENERATED LICENSE KEY
			if ( this.cachedLicense != null && this.cachedLicense.LicenseKey != null)
			{
				// IF APPLICATION TYPE IS RUNTIME
				if (context.UsageMode == LicenseUsageMode.Runtime) 
				{
					// SAVE LICENSE KEY
					context.SetSavedLicenseKey(type, this.cachedLicense.LicenseKey);

					// At runtime a cached license shows this form modally for desktop
					// applications. Under ASP.NET, HttpContext.Current is non-null, so no dialog
					// is shown.
					IxbevelSoft.Barcode.a.h licenseForm = new IxbevelSoft.Barcode.a.h();

                    this.cachedLicense.isWebApplication = true;
                    if (HttpContext.Current == null)
                    {
                        this.cachedLicense.isWebApplication = false;
                        licenseForm.ShowDialog();
                    }
					
				}

				// The same cached instance is returned on every later call.
				return this.cachedLicense;
			}
			
			// LOAD LICENSE KEY
			//
			if (context.UsageMode == LicenseUsageMode.Runtime)
				licenseKey = context.GetSavedLicenseKey(type, null);

			// CHECK LICENSE KEY
			if (licenseKey == null || licenseKey.Length <= 0)
			{
				// OBTAIN LICENSE PATH
				//
				if (context != null)
				{
					// At design time the assembly path comes from the host's type resolution
					// service when it offers one.
					ITypeResolutionService resolutionService = 
						(ITypeResolutionService)context.GetService(typeof(ITypeResolutionService));
							
					if (resolutionService != null)
						licensePath = resolutionService.GetPathOfAssembly(((AssemblyName)type.Assembly.GetName()));
				}
				
				if (licensePath == null)
				{
					// SEARCH LICENSE PATH
					//
					licensePath = Assembly.GetExecutingAssembly().CodeBase;
						
					if (licensePath == null)
						licensePath = type.Module.FullyQualifiedName;
				}
				// "<Unknown>" is the module name for an assembly without a file. The path then
				// comes from the registry, and OpenSubKey returns null if the key is absent,
				// making the next line throw.
				if (licensePath == "<Unknown>")
				{
					Microsoft.Win32.RegistryKey key =
						Microsoft.Win32.Registry.LocalMachine.OpenSubKey(
						@"Software\Microsoft\.NETFramework\AssemblyFolders\IxbevelSoft"
						);
   
					licensePath = (string)key.GetValue("") + @"\Vintasoft.Twain.dll";
					
				}
                
				// The prefixes are compared in lowercase, so scheme case does not matter.
				if (licensePath.ToLower(CultureInfo.InvariantCulture).StartsWith("http://") ||
					licensePath.ToLower(CultureInfo.InvariantCulture).StartsWith("https://"))
				{
					string licenseURL  = Path.ChangeExtension(licensePath, "lic");

					Uri myUri = new Uri ( licenseURL );
					WebRequest.Create(myUri);
				}
				else if (licensePath.ToLower(CultureInfo.InvariantCulture).StartsWith("file://"))
					licensePath = licensePath.Substring(8);
			}

			// CREATE LICENSE OBJECT
			license = new LicenseData(this, 
				licenseKey == null ? "" : licenseKey, licensePath);

			
			// Caching makes every later call take the early branch while LicenseKey is non-null.
			this.cachedLicense = license;
			
			// SAVE LICENSE KEY
			if (license != null && license.LicenseKey != null)
			context.SetSavedLicenseKey(type, license.LicenseKey);
			
			// RETURN LICENSE
			//
			return license;
		}
	  
		/// <summary>
		/// Manages the license.
		/// </summary>
		internal class LicenseData : License
		{
			private IxbevelSoftLicenseProvider owner = null;
			private string licenseKey                  = null;
			private string assemblyPath             = null;
			private bool  isChecked                = false;

			/// <summary>
			/// Indicates whether the component is used in a web application.
			/// </summary>
			internal bool isWebApplication = false;

			/// <summary>
			/// Initializes a new instance of the LicenseData class.
			/// </summary>
			/// <param name="owner">license provider</param>
			/// <param name="licenseKey">licanse key</param>
			/// <param name="assemblyPath">assembly path</param>
			public LicenseData(IxbevelSoftLicenseProvider owner, string licenseKey, string assemblyPath)
			{
				this.owner = owner;
				
				this.licenseKey = licenseKey;
				this.assemblyPath = assemblyPath;
			}
				
			/// <summary>
			/// Gets value of license key.
			/// </summary>
			public override string LicenseKey
			{
				get { return this.licenseKey; }
			}
				
			/// <summary>
			/// Releases all resources used by this LicenseData.
			/// </summary>
			public override void Dispose()
			{
				// Clearing the key means the provider's cached instance no longer passes its
				// LicenseKey check, so the next GetLicense builds a new license.
				this.licenseKey = null;
				this.assemblyPath = null;
			}
		}
	}
}
