using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Reflection;
using App.Strings;
using System.Net;

namespace Vintasoft.Barcode
{
    /// <summary>
    /// Global settings of barcode readers and writers.
    /// </summary>
    public sealed class BarcodeGlobalSettings
    {
        #region Fields

        /// <summary>
        /// Product version.
        /// </summary>
        static string _productVersion;

        /// <summary>
        /// Assembly version.
        /// </summary>
        static string _assemblyVersion;

        /// <summary>
        /// Product type of a workstation operating system.
        /// </summary>
        private const int VER_NT_WORKSTATION = 1;

        #endregion

        #region Methods

        /// <summary>
        /// Registers the barcode reader, enables all barcode types in demo version of SDK.
        /// </summary>
        /// <param name="user">The user name.</param>
        /// <param name="email">The user email.</param>
        /// <param name="regCode">The registration code.</param>
        public static void RegisterBarcodeReader(string user, string email, string regCode)
        {
            ReportStrings.RegisterReader(user, email, regCode);
        }

        /// <summary>
        /// Registers the barcode writer, enables all barcode types in demo version of SDK.
        /// </summary>
        /// <param name="user">The user name.</param>
        /// <param name="email">The user email.</param>
        /// <param name="regCode">The registration code.</param>
        public static void RegisterBarcodeWriter(string user, string email, string regCode)
        {
            ReportStrings.RegisterWriter(user, email, regCode);
        }

        /// <summary>
        /// Initializes the fields with version information.
        /// </summary>
        private static void Initialize()
        {
            // get assembly attributes
            AssemblyFileVersionAttribute[] att = (AssemblyFileVersionAttribute[])Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyFileVersionAttribute), false);

            // get full version
            _assemblyVersion = att[0].Version;

            // find index of '.'
            int index = _assemblyVersion.IndexOf('.');
            if (index != -1)
            {
                // try find second index of '.'
                index = _assemblyVersion.IndexOf('.', index + 1);
            }
            // get version without product build
            _productVersion = _assemblyVersion.Substring(0, index);
        }

        /// <summary>
        /// Throws exception when feature does not work in the product.
        /// </summary>
        internal static void ThrowUnsupportedPackage()
        {
            throw new NotImplementedException(
                string.Format(BlobTextReader.ReadTextAt15330Length122(),
                    BarcodeGlobalSettings.SDKPackage));
        }
        #endregion

        #region Contructor

        /// <summary>
        /// Private constructor, class cannot instanciate.
        /// </summary>
        private BarcodeGlobalSettings()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the product version.
        /// </summary>
        /// <value>The name of the product.</value>
        public static string ProductVersion
        {
            get
            {
                if (_productVersion == null)
                    Initialize();
                return _productVersion;
            }
        }

        /// <summary>
        /// Gets the assembly version.
        /// </summary>
        /// <value>The version of the assembly.</value>
        public static string AssemblyVersion
        {
            get
            {
                if (_assemblyVersion == null)
                    Initialize();
                return _assemblyVersion;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is demo version.
        /// </summary>
        public static bool IsDemoVersion
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets the type of licensed SDK package.
        /// </summary>
        public static SDKPackage SDKPackage
        {
            get
            {
                return SDKPackage.Reader1D;
            }
        }

        /// <summary>
        /// Returns the name of server computer which identifies the licensed client.
        /// </summary>
        public static string ServerName
        {
            get
            {
                bool isProductServerVersion = true;

                // check whether the call is hosted by an imaging control
                object hostContext = System.Runtime.Remoting.Messaging.CallContext.HostContext;
                // On the hosted path, any failed step falls through to the check of
                // isProductServerVersion, which is still true, so the host name and addresses are
                // returned.
                if (hostContext != null && hostContext.GetType().ToString() == BlobTextReader.ReadText245())
                {
                    // get the server address from the hosting control
                    Assembly vimAssembly = Assembly.Load(BlobTextReader.ReadText246());
                    if (vimAssembly != null)
                    {
                        Type vintasoftImageType = vimAssembly.GetType(BlobTextReader.ReadText245());
                        if (vintasoftImageType != null)
                        {
                            object data = null;
                            // A getter that throws yields no data, and the hosted lookup falls
                            // back as above.
                            try
                            {
                                // retrieve  the server data object
                                data = vintasoftImageType.InvokeMember(
                                    BlobTextReader.ReadText247(),
                                    System.Reflection.BindingFlags.GetProperty,
                                    null,
                                    hostContext,
                                    new object[] { }
                                    );
                            }
                            catch (System.Reflection.TargetInvocationException)
                            {
                            }

                            if (data != null)
                            {
                                // retrieve the type object of data
                                Type serverDataType = vimAssembly.GetType(BlobTextReader.ReadText248());
                                if (serverDataType != null)
                                {
                                    // get url object for server
                                    Uri serverUrl = null;
                                    try
                                    {
                                        serverUrl = (Uri)serverDataType.InvokeMember(
                                            BlobTextReader.ReadText249(),
                                            System.Reflection.BindingFlags.GetProperty,
                                            null,
                                            data,
                                            new object[] { }
                                            );
                                    }
                                    catch (System.Reflection.TargetInvocationException)
                                    {
                                    }
                                    if (serverUrl != null)
                                    {
                                        // retrieve server name
                                        return serverUrl.Host;
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    string assemblyLocation = Assembly.GetExecutingAssembly().CodeBase;
                    // Substring(0, 7) requires a CodeBase of at least 7 characters. The prefix is
                    // upper-cased so that the comparison ignores case.
                    string locationStart = assemblyLocation.Substring(0, 7).ToUpper(System.Globalization.CultureInfo.InvariantCulture);
                    if (locationStart == BlobTextReader.ReadText231() || locationStart == BlobTextReader.ReadText250())
                        return assemblyLocation;

                    // Get Operating system information.
                    System.OperatingSystem os = System.Environment.OSVersion;
                    // Major versions not listed here, such as 10, keep the initial value of true.
                    switch (os.Version.Major)
                    {
                        // Windows NT 3.51
                        case 3:
                            isProductServerVersion = true;
                            break;

                        // Windows 95, Windows 98, Windows Me, Windows NT 4.0
                        case 4:
                            switch (os.Version.Minor)
                            {
                                // Windows 95, Windows NT 4.0
                                case 0:
                                    isProductServerVersion = false;
                                    break;
                                // Windows 98
                                case 10:
                                    isProductServerVersion = false;
                                    break;
                                // Windows Me
                                case 90:
                                    isProductServerVersion = false;
                                    break;
                                case 0x1:
                                    isProductServerVersion = false;
                                    break;
                                case 0x3:
                                    isProductServerVersion = true;
                                    break;
                            }
                            break;
                        // Windows 2000, Windows XP, Windows Server 2003
                        case 5:
                            switch (os.Version.Minor)
                            {
                                // Windows 2000
                                case 0x0:
                                    isProductServerVersion = true;
                                    break;
                                // Windows XP
                                case 0x1:
                                    isProductServerVersion = false;
                                    break;
                                // Windows Server 2003
                                case 0x2:
                                    isProductServerVersion = true;
                                    try
                                    {
                                        // Get additional Operating System Information
                                        OsVersionInfo osVersionInfo = new OsVersionInfo();
                                        // GetVersionEx requires the struct size to be set before
                                        // the call.
                                        osVersionInfo.dwOSVersionInfoSize = Marshal.SizeOf(osVersionInfo);
                                        // On a failed call or a missing entry point, the version
                                        // is still treated as a server.
                                        if (GetVersionEx(ref osVersionInfo))
                                            isProductServerVersion = (osVersionInfo.wProductType != VER_NT_WORKSTATION);
                                    }
                                    catch (EntryPointNotFoundException)
                                    {
                                    }
                                    break;
                            }
                            break;
                        // Windows Vista, Windows 2008
                        case 6:
                            isProductServerVersion = true;
                            try
                            {
                                // Get additional Operating System Information
                                OsVersionInfo osVersionInfo = new OsVersionInfo();
                                osVersionInfo.dwOSVersionInfoSize = Marshal.SizeOf(osVersionInfo);
                                if (GetVersionEx(ref osVersionInfo))
                                    isProductServerVersion = (osVersionInfo.wProductType != VER_NT_WORKSTATION);
                            }
                            catch (EntryPointNotFoundException)
                            {
                            }
                            break;
                    }
                }
                
                // Return server name and addresses
                if (isProductServerVersion)
                {
                    // The result is the host name followed directly by each address, with no
                    // separator.
                    StringBuilder computerName = new StringBuilder();
                    computerName.Append(Dns.GetHostName());
                    IPHostEntry aa = Dns.GetHostEntry(computerName.ToString());
                    foreach (IPAddress ip in aa.AddressList)
                    {
                        computerName.Append(ip.ToString());
                    }
                    return computerName.ToString();
                }
                return string.Empty;
            }
        }

        #endregion

        #region Win32 API

        [DllImport("kernel32.dll", EntryPoint = "GetVersionEx")]
        private static extern bool GetVersionEx(ref OsVersionInfo osVersionInfo);
        #endregion
    }
}
