/*
 * Process-wide settings: the library's version strings, facts about the host environment, and the
 * entry points that hand registration codes to SettingsStore. ProductVersion and AssemblyVersion
 * are filled together on first access from the assembly's file version attribute. ThreadHelpers is
 * then called to register and unregister a null thread. ServerName and Url run the same two tests,
 * host context and code-base prefix, and answer them in opposite ways. Each Register method
 * forwards its code to its own SettingsStore setter.
 */
namespace Vintasoft.Imaging
{
    using System;
    using System.Reflection;
    using System.Runtime.InteropServices;

    public static class ImagingGlobalSettings
    {
        private static string productVersion;
        private static string assemblyVersion;

        [DllImport("kernel32.dll", EntryPoint="GetVersionEx")]
        private static extern bool GetVersionEx(ref ColorConversion.OsVersionInfoEx versionInfo);
        [DllImport("user32.dll", EntryPoint="GetSystemMetrics")]
        private static extern int GetSystemMetrics(int index);

        public static string ProductVersion
        {
            get
            {
                // ReadVersion sets both fields together, so a null in either one means the version
                // has not been read yet.
                if (productVersion == null)
                {
                    ReadVersion();
                    // Runs only on a first read, after the version is known, and passes a null
                    // thread and name to ThreadHelpers.
                    InvokeThreadHelper(null, null);
                    InvokeThreadHelper(null);
                }
                return productVersion;
            }
        }

        public static string AssemblyVersion
        {
            get
            {
                if (assemblyVersion == null)
                {
                    ReadVersion();
                    InvokeThreadHelper(null, null);
                    InvokeThreadHelper(null);
                }
                return assemblyVersion;
            }
        }

        public static bool IsRemoteDesktop
        {
            get
            {
                // Any nonzero result from the metric counts as a remote session.
                if (GetSystemMetrics(0x1000) == 0)
                {
                    return false;
                }
                return true;
            }
        }

        public static string ServerName
        {
            get
            {
                object hostContext = System.Runtime.Remoting.Messaging.CallContext.HostContext;
                // When the host context has the type named by StringTable.kts, no server name is
                // produced; Url reads the request there instead.
                if ((hostContext != null) && (hostContext.GetType().ToString() == ColorConversion.StringTable.kts()))
                {
                    return null;
                }
                string codeBase = Assembly.GetExecutingAssembly().CodeBase;
                // Only the first seven characters are compared, upper-cased with the invariant
                // culture so the result does not depend on the current culture. A code base
                // shorter than seven characters would make Substring throw.
                string prefix = codeBase.Substring(0, 7).ToUpper(System.Globalization.CultureInfo.InvariantCulture);
                if ((prefix == ColorConversion.StringTable.Θ()) || (prefix == ColorConversion.StringTable.mgc()))
                {
                    return null;
                }
                OperatingSystem osVersion = Environment.OSVersion;
                int major = osVersion.Version.Major;
                // Versions 4.0, 4.1, 4.10, 4.90 and 5.1 return null. Versions 5.2, 6.x and 10.x
                // return null only when GetVersionEx succeeds and reports product type 1. Version
                // 5.0 and every other major version fall through to the host-name result.
                switch (major)
                {
                    case 4:
                        switch (osVersion.Version.Minor)
                        {
                            case 0:
                            case 1:
                            case 10:
                            case 90:
                                return null;
                        }
                        break;

                    case 5:
                        switch (osVersion.Version.Minor)
                        {
                            case 0:
                                break;

                            case 1:
                                return null;

                            case 2:
                            {
                                try
                                {
                                    ColorConversion.OsVersionInfoEx info = new ColorConversion.OsVersionInfoEx();
                                    info.dwOSVersionInfoSize = Marshal.SizeOf(info);
                                    if (GetVersionEx(ref info) && (info.wProductType == 1))
                                    {
                                        return null;
                                    }
                                }
                                catch (EntryPointNotFoundException)
                                {
                                }
                                break;
                            }
                        }
                        break;

                    case 6:
                    // Major versions 6 and 10 use the same product-type test as 5.2.
                    case 10:
                    {
                        try
                        {
                            ColorConversion.OsVersionInfoEx info2 = new ColorConversion.OsVersionInfoEx();
                            info2.dwOSVersionInfoSize = Marshal.SizeOf(info2);
                            if (GetVersionEx(ref info2) && (info2.wProductType == 1))
                            {
                                return null;
                            }
                        }
                        catch (EntryPointNotFoundException)
                        {
                        }
                        break;
                    }
                }
                // The result is the host name followed by the text of each resolved address, with
                // no separator. For example, host H with addresses A and B gives "HAB". DNS
                // failures are not caught and propagate.
                System.Text.StringBuilder builder = new System.Text.StringBuilder();
                builder.Append(System.Net.Dns.GetHostName());
                System.Net.IPHostEntry hostEntry = System.Net.Dns.GetHostEntry(builder.ToString());
                foreach (System.Net.IPAddress address in hostEntry.AddressList)
                {
                    builder.Append(address.ToString());
                }
                return builder.ToString();
            }
        }

        public static string Url
        {
            get
            {
                object hostContext = System.Runtime.Remoting.Messaging.CallContext.HostContext;
                if ((hostContext != null) && (hostContext.GetType().ToString() == ColorConversion.StringTable.kts()))
                {
                    // Each reflection step can fail by returning null or by throwing
                    // TargetInvocationException. Any such failure ends in null rather than an
                    // exception.
                    Assembly systemWebAssembly = ColorConversion.AssemblyChecker.GetVerifiedAssembly();
                    if (systemWebAssembly != null)
                    {
                        // Looks up, in the verified assembly, the same type name used to recognise
                        // the host context.
                        Type contextType = systemWebAssembly.GetType(ColorConversion.StringTable.kts());
                        if (contextType != null)
                        {
                            object request = null;
                            try
                            {
                                // Reads the property named by StringTable.ktt from the host
                                // context object; the request type then supplies the Uri property.
                                request = contextType.InvokeMember(ColorConversion.StringTable.ktt(), BindingFlags.GetProperty, null, hostContext, new object[0]);
                            }
                            catch (TargetInvocationException)
                            {
                            }
                            if (request != null)
                            {
                                Type requestType = systemWebAssembly.GetType(ColorConversion.StringTable.º());
                                if (requestType != null)
                                {
                                    Uri uri = null;
                                    try
                                    {
                                        uri = (Uri) requestType.InvokeMember(ColorConversion.StringTable.ktu(), BindingFlags.GetProperty, null, request, new object[0]);
                                    }
                                    catch (TargetInvocationException)
                                    {
                                    }
                                    if (uri != null)
                                    {
                                        return uri.AbsoluteUri;
                                    }
                                }
                            }
                        }
                    }
                    return null;
                }
                string codeBase = Assembly.GetExecutingAssembly().CodeBase;
                string prefix = codeBase.Substring(0, 7).ToUpper(System.Globalization.CultureInfo.InvariantCulture);
                // This is the same prefix test as in ServerName: for a code base where ServerName
                // returns null, Url returns the code base itself.
                if ((prefix == ColorConversion.StringTable.Θ()) || (prefix == ColorConversion.StringTable.mgc()))
                {
                    return codeBase;
                }
                return null;
            }
        }

        /// <summary>
        /// Gets the user that was registered with <see cref="RegisterImaging"/>.
        /// </summary>
        public static string RegUser
        {
            get
            {
                return ColorConversion.SettingsStore.GetUserText();
            }
        }

        /// <summary>
        /// Gets the registration code that was registered with <see cref="RegisterImaging"/>.
        /// </summary>
        public static string RegCodeImaging
        {
            get
            {
                return ColorConversion.SettingsStore.GetCoreCodeText();
            }
        }

        public static void RegisterImaging(string user, string email, string regCodeImaging)
        {
            // Stores the user, email and code together; RegUser and RegCodeImaging read the user
            // and code back through SettingsStore.
            ColorConversion.SettingsStore.SetCoreTexts(user, email, regCodeImaging);
        }

        /// <summary>
        /// This method and the ones after it each pass their single code to a different
        /// SettingsStore setter; none checks the code here.
        /// </summary>
        public static void RegisterWpfImaging(string regCodeWpfImaging)
        {
            ColorConversion.SettingsStore.SetTitleText(regCodeWpfImaging);
        }

        public static void RegisterAnnotation(string regCodeAnnotation)
        {
            ColorConversion.SettingsStore.SetAuthorText(regCodeAnnotation);
        }

        public static void RegisterPdfReader(string regCodePdfReader)
        {
            ColorConversion.SettingsStore.SetVersionText(regCodePdfReader);
        }

        public static void RegisterPdfWriter(string regCodePdfWriter)
        {
            ColorConversion.SettingsStore.SetRegionText(regCodePdfWriter);
        }

        public static void RegisterPdfVisualEditor(string regCodePdfVisualEditor)
        {
            ColorConversion.SettingsStore.SetLocaleText(regCodePdfVisualEditor);
        }

        public static void RegisterJbig2(string regCodeJbig2)
        {
            ColorConversion.SettingsStore.SetChannelText(regCodeJbig2);
        }

        public static void RegisterJpeg2000(string regCodeJpeg2000)
        {
            ColorConversion.SettingsStore.SetEndpointText(regCodeJpeg2000);
        }

        public static void RegisterDocCleanup(string regCodeDocCleanup)
        {
            ColorConversion.SettingsStore.SetHostText(regCodeDocCleanup);
        }

        public static void RegisterDicom(string regCodeDicom)
        {
            ColorConversion.SettingsStore.SetPortText(regCodeDicom);
        }

        public static void RegisterOcr(string regCodeOcr)
        {
            ColorConversion.SettingsStore.SetPathText(regCodeOcr);
        }

        public static void RegisterFormsProcessing(string regCodeFormsProcessing)
        {
            ColorConversion.SettingsStore.SetTokenText(regCodeFormsProcessing);
        }

        private static void ReadVersion()
        {
            AssemblyFileVersionAttribute[] customAttributes = (AssemblyFileVersionAttribute[]) Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyFileVersionAttribute), false);
            // Throws IndexOutOfRangeException when the assembly has no
            // AssemblyFileVersionAttribute.
            assemblyVersion = customAttributes[0].Version;
            int index = assemblyVersion.IndexOf('.');
            index = assemblyVersion.IndexOf('.', index + 1);
            // Keeps the text before the second dot, so A.B.C.D becomes A.B. A version with fewer
            // than two dots makes the second IndexOf return -1, and Substring then throws.
            productVersion = assemblyVersion.Substring(0, index);
        }

        private static void InvokeThreadHelper(System.Threading.Thread thread, string name)
        {
            ColorConversion.ThreadHelpers.RegisterThread(thread, name);
        }

        private static void InvokeThreadHelper(System.Threading.Thread thread)
        {
            ColorConversion.ThreadHelpers.UnregisterThread(thread);
        }
    }
}
