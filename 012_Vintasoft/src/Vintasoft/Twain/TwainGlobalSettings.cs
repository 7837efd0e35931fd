using System;
using Licensing;

namespace Vintasoft.Twain
{
    /// <summary>
    /// Global settings of the TWAIN component.
    /// </summary>
    public sealed class TwainGlobalSettings
    {
        #region Static methids

        /// <summary>
        /// Null until the first access fills it from the assembly.
        /// </summary>
        static string productVersion;
        /// <summary>
        /// Version of the product. For example: "8.1".
        /// </summary>
        public static string ProductVersion
        {
            get
            {
                if (productVersion == null)
                    InitializeVersion();

                return productVersion;
            }
        }

        static string assemblyVersion;
        /// <summary>
        /// Version of the product assembly. For example: "8.1.5.150".
        /// </summary>
        public static string AssemblyVersion
        {
            get
            {
                if (assemblyVersion == null)
                    InitializeVersion();

                return assemblyVersion;
            }
        }

        /// <summary>
        /// Initializes the version of this control.
        /// </summary>
        static void InitializeVersion()
        {
            // Assumes the file version attribute is present. If it is absent, indexing the empty
            // array throws.
            object[] customAttributes = System.Reflection.Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(System.Reflection.AssemblyFileVersionAttribute), false);
            assemblyVersion = ((System.Reflection.AssemblyFileVersionAttribute)customAttributes[0]).Version;

            int lastDot = assemblyVersion.IndexOf('.');
            // If the version has no second dot, IndexOf returns -1 and Substring throws.
            lastDot = assemblyVersion.IndexOf('.', lastDot + 1);
            productVersion = assemblyVersion.Substring(0, lastDot);
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TwainGlobalSettings"/> class.
        /// </summary>
        public TwainGlobalSettings()
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Registers the product with the specified user, e-mail and registration code.
        /// </summary>
        public void Register(string user, string email, string regCode)
        {
            LicenseKeyStore.bjj(user, email, regCode);
        }

        static readonly object syncRoot = new object();

        /// <summary>
        /// Takes the lock that the uploaders hold around their licence check.
        /// </summary>
        internal static void Lock()
        {
            System.Threading.Monitor.Enter(syncRoot);
        }

        internal static void Unlock()
        {
            System.Threading.Monitor.Exit(syncRoot);
        }

        #endregion
    }
}
