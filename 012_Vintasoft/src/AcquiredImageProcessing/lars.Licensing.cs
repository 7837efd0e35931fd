namespace Licensing {
    using System.ComponentModel;
    using EncodedStrings;

    internal sealed class LicenseInfo : License {
        private string licenseKey;
        private string licensedHost;
        private int state;

        internal LicenseInfo(string licenseKey, string licensePublicKey) {
            this.licenseKey = licenseKey;
            licensedHost = licensePublicKey;
        }

        /// <summary>
        /// All four arguments must be non-null, and the trimmed token must be at least 150
        /// characters; otherwise LicenseKey stays null. The key is assembled as XML text, which
        /// ParseLicenseData reads back.
        /// </summary>
        internal LicenseInfo(string userAndCompany, string publicKey, string token, string targetDomain) {
            if (userAndCompany == null || publicKey == null || token == null || targetDomain == null) {
                licenseKey = null;
                licensedHost = null;
            } else {
                userAndCompany = userAndCompany.Trim();
                publicKey = publicKey.Trim();
                token = token.Trim();
                if (token.Length >= 150) {
                    // A bare '&' in the name would make the assembled XML unreadable.
                    userAndCompany = userAndCompany.Replace('&', ' ');
                    licenseKey = EncodedStringTable.LoadText402() + userAndCompany + EncodedStringTable.LoadText403() + publicKey + EncodedStringTable.LoadText404();
                    // Character 5 of the token is a mode flag and is left out of the key. The key
                    // gets the other characters, length minus 1.
                    licenseKey += token.Substring(0, 5) + token.Substring(6, token.Length - 1 - 5) + EncodedStringTable.LoadText405();
                    // The flag selects the mode text. 's' and any unlisted character add none.
                    switch (token[5]) {
                        case 'l':
                            licenseKey += EncodedStringTable.LoadText406();
                            break;
                        case 't':
                            licenseKey += EncodedStringTable.LoadText407();
                            break;
                        case 'r':
                            licenseKey += EncodedStringTable.LoadText408();
                            break;
                        case 's':
                            break;
                    }
                    licenseKey += EncodedStringTable.LoadText409();
                    licensedHost = targetDomain;
                } else {
                    licenseKey = null;
                }
            }
        }

        public override string LicenseKey {
            get {
                return licenseKey;
            }
        }

        internal string GetLicensedHost()
        {
            return licensedHost;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal int GetState() {
            return state;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal void SetState(int value) {
            state = value;
        }

        /// <summary>
        /// Only the key is cleared. The host and state stay.
        /// </summary>
        public override void Dispose() {
            licenseKey = null;
        }
    }
}
namespace Vintasoft.Twain {
    using System;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Globalization;
    using System.IO;
    using System.Reflection;
    using System.Security.Cryptography;
    using System.Text;
    using System.Xml;
    using EncodedStrings;
    using Licensing;

    // Provides support for validation of Vintasoft .NET components.
    public sealed class VintasoftLicenseProvider : LicenseProvider {
        private int licenseState;

        [System.Runtime.CompilerServices.SpecialName]
        internal int GetLicenseState() {
            return licenseState;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal void SetLicenseState(int value) {
            licenseState = value;
        }

        public VintasoftLicenseProvider() {
        }

        /// <summary>Returns a license for the instance of the component, if one is available.</summary>
        /// <returns>A <see cref="P:System.ComponentModel.License.LicenseKey" />, if a valid license can be granted; otherwise, returns null. When overridden in a derived class, gets a license for the instance of the component. If the component requires a license, denies a license for the component type.</returns>
        /// <param name="context">A <see cref="T:System.ComponentModel.LicenseContext" />, that specifies where you can use the licensed object.</param>
        /// <param name="type">A <see cref="T:System.Type" /> that represents the component requesting the license.</param>
        /// <param name="instance">An <see cref="T:System.Object" /> that requests the license. This may be null.</param>
        /// <param name="allowExceptions">true if you want to throw a <see cref="T:System.ComponentModel.LicenseException" /> when the component cannot be granted a license; otherwise, false.</param>
        public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions) {
            // Both the provider and the context are locked, so concurrent calls for one context
            // build and cache at most one key at a time.
            lock(this) {
                LicenseInfo info = null;
                if (context != null) {
                    lock(context) {
                        string licenseKeyPublicKeyUrl = null;

                        type.ToString();
                        string token = LicenseKeyStore.GetRegistrationToken();

                        string licenseKey = null;

                        // The cached value is stored XOR 0x75 per character. The same operation
                        // both encodes and decodes it.
                        string licenseFragments = LicenseCache.GetCachedKey(type);
                        if (licenseFragments != null) {
                            StringBuilder builder = new StringBuilder();
                            for (int i = 0; i < licenseFragments.Length; i++) {
                                builder.Append((char)(licenseFragments[i] ^ 0x75));
                            }
                            licenseKey = builder.ToString();
                        }

                        // A cached key is used only when no registration token is present. A
                        // marker found after position 150 splits it: the key runs to 10 characters
                        // past the marker, and the rest is the host.
                        if (licenseKey != null && token == null) {
                            int pos = licenseKey.IndexOf(EncodedStringTable.LoadText417());
                            if (pos > 150) {
                                licenseKeyPublicKeyUrl = licenseKey.Substring(pos + 10);
                                licenseKey = licenseKey.Substring(0, pos + 10);
                                info = new LicenseInfo(licenseKey, licenseKeyPublicKeyUrl);
                                licenseKey = null;
                            }
                        }

                        if (info == null) {
                            // No cached key and a token: the host is taken from the assembly path,
                            // a URL-style prefix is stripped, and a key is built from the
                            // registration data.
                            if (token != null) {
                                ITypeResolutionService resolutionService = (ITypeResolutionService)context.GetService(typeof(ITypeResolutionService));
                                if (resolutionService != null) {
                                    licenseKeyPublicKeyUrl = resolutionService.GetPathOfAssembly(type.Assembly.GetName());
                                }
                                
                                if (licenseKeyPublicKeyUrl == null) {
                                    // Fall back to the assembly's URL.
                                    licenseKeyPublicKeyUrl = Assembly.GetExecutingAssembly().CodeBase;
                                    if (licenseKeyPublicKeyUrl == null) {
                                        licenseKeyPublicKeyUrl = type.Module.FullyQualifiedName;
                                    }
                                }

                                if (licenseKeyPublicKeyUrl == EncodedStringTable.LoadText418()) {
                                    licenseKeyPublicKeyUrl = null;
                                }
                                else {
                                    // This needs a path of at least 7 characters. On a match the
                                    // first 8 characters are removed.
                                    string prefix = licenseKeyPublicKeyUrl.Substring(0, 7).ToUpper(CultureInfo.InvariantCulture);
                                    if (prefix == EncodedStringTable.LoadText419()) {
                                        licenseKeyPublicKeyUrl = licenseKeyPublicKeyUrl.Substring(8);
                                    }
                                }

                                info = new LicenseInfo(LicenseKeyStore.GetRegisteredUser(), LicenseKeyStore.GetRegisteredCompany(), token, licenseKeyPublicKeyUrl);
                            }

                            if (info != null) {
                                if (info.LicenseKey != null) {
                                    // The key is validated and cached only in runtime usage. In
                                    // design-time mode a built key is returned without validation.
                                    if (context.UsageMode == LicenseUsageMode.Runtime) {
                                        if (!this.ValidateLicense(type, info)) {
                                            info = null;
                                        } else {
                                            string str6 = info.LicenseKey + info.GetLicensedHost();

                                            StringBuilder builder2 = new StringBuilder();
                                            for (int j = 0; j < str6.Length; j++) {
                                                builder2.Append((char)(str6[j] ^ 0x75));
                                            }

                                            // The cache holds key and host joined. A later call
                                            // splits them again at the marker.
                                            LicenseCache.SetCachedKey(type, builder2.ToString());
                                        }
                                    }
                                    // A null key discards info, so the method returns null.
                                    return info;
                                }
                                info = null;
                            }
                        }
                    }
                }
                return info;
            }
        }

        /// <summary>
        /// Each text node is assigned by the name of the element read most recently. A repeated
        /// element overwrites the earlier value. DTDs are ignored, and with no resolver external
        /// entities are not fetched.
        /// </summary>
        private LicenseData ParseLicenseData(string text) {
            LicenseData data = default(LicenseData);
            if (text != null) {
                XmlTextReader reader;
                try {
                    reader = new XmlTextReader(new StringReader(text));
                    reader.WhitespaceHandling = WhitespaceHandling.None;
                    reader.DtdProcessing = DtdProcessing.Ignore;
                    reader.XmlResolver = null;
                } catch (XmlException) {
                    return data;
                }

                string elementName = string.Empty;
                while (reader.Read()) {
                    if (reader.NodeType == XmlNodeType.Element) {
                        elementName = reader.Name;
                    } else if (reader.NodeType == XmlNodeType.Text) {
                        string value = reader.Value;
                        if (elementName == EncodedStringTable.LoadText413()) {
                            data.Licensee = value;
                        } else if (elementName == EncodedStringTable.LoadText414()) {
                            data.Hosts = value;
                        } else if (elementName == EncodedStringTable.LoadText415()) {
                            data.Mode = value;
                        } else if (elementName == EncodedStringTable.LoadText416()) {
                            data.Signature = value;
                        }
                    }
                }
            }
            return data;
        }

        /// <summary>
        /// Runs only when key and host are both non-empty and the signature verifies. Which further
        /// checks apply depends on the signed mode value. Any case not matched returns false.
        /// </summary>
        private bool ValidateLicense(Type type, LicenseInfo info) {
            if (info == null) {
                return false;
            }
            if (info.LicenseKey == null || info.GetLicensedHost() == null) {
                return false;
            }
            if (info.LicenseKey.Length <= 0 || info.GetLicensedHost().Length <= 0) {
                return false;
            }

            LicenseVerifier validator = null;
            try {
                validator = new LicenseVerifier();
            }
            catch (CryptographicException) {
                return false;
            }

            LicenseData data = this.ParseLicenseData(info.LicenseKey);

            if (validator.VerifySignature(data)) {
                string str = info.GetLicensedHost().ToUpper(CultureInfo.InvariantCulture);
                // The host is upper-cased once, so these prefix tests are not case sensitive.
                bool isInTestDomain = str.StartsWith(EncodedStringTable.LoadText410()) || str.StartsWith(EncodedStringTable.LoadText411());

                string mode = data.Mode;
                if (mode != null) {
                    if (mode == EncodedStringTable.LoadText406() || mode == EncodedStringTable.LoadText407()) {
                        if (isInTestDomain) {
                            // This mode inside those prefixes requires the entry assembly's path
                            // to end with the signed host value. It returns false when there is no
                            // entry assembly, such as under some unmanaged hosts.
                            if (data.Mode == EncodedStringTable.LoadText407()) {
                                if (Assembly.GetEntryAssembly() == null) {
                                    return false;
                                }
                                return Assembly.GetEntryAssembly().CodeBase.ToLower(CultureInfo.InvariantCulture).EndsWith(EncodedStringTable.LoadEntryPathPrefix() + data.Hosts.ToLower(CultureInfo.InvariantCulture));
                            }
                            return false;
                        }
                        // Outside the prefixes, one mode is refused when the process command line
                        // contains the given text.
                        string str2 = Environment.CommandLine.ToUpper(CultureInfo.InvariantCulture);
                        if ((str2.IndexOf(EncodedStringTable.LoadText412()) >= 0) && (data.Mode == EncodedStringTable.LoadText406())) {
                            return false;
                        }
                        return true;
                    }

                    if (mode == EncodedStringTable.LoadText408()) {
                        if (!isInTestDomain) {
                            return false;
                        }
                        // The host part is compared when the licensed host parses as a URI.
                        // Otherwise the raw string is used.
                        string baseUrl = new UriBuilder(info.GetLicensedHost()).Host;
                        if (baseUrl == string.Empty)
                        {
                            baseUrl = info.GetLicensedHost();
                        }

                        // Each comma-separated entry passes on an exact match, ignoring case, or
                        // as a suffix at a label boundary, with case kept. For example,
                        // "scan.example.com" matches "example.com" because the character before
                        // the suffix is '.'.
                        string[] bdomains = data.Hosts.Split(',');
                        foreach (string bdomain in bdomains)
                        {
                            int idx = baseUrl.Length - bdomain.Length;
                            if (idx >= 0)
                            {
                                if (idx == 0)
                                {
                                    if (string.Compare(baseUrl, bdomain, true, CultureInfo.InvariantCulture) == 0)
                                    {
                                        return true;
                                    }
                                }
                                else if ((baseUrl[idx - 1] == '.') && baseUrl.Substring(idx, bdomain.Length) == bdomain)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }
    }
}
namespace Licensing {
    using EncodedStrings;

    // Validator that validates a license file by using crypto that's based on RSA (Rivest, Shamir, and Adelman).
    internal sealed class LicenseVerifier {
        private System.Security.Cryptography.RSACryptoServiceProvider rsa;
        private int keyState;

        [System.Runtime.CompilerServices.SpecialName]
        internal int GetKeyState() {
            return keyState;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal void SetKeyState(int value) {
            keyState = value;
        }

        /// <summary>
        /// The public key is loaded into a machine-level key store, so no per-user profile is
        /// needed. A CryptographicException here makes ValidateLicense return false.
        /// </summary>
        internal LicenseVerifier() {
            System.Security.Cryptography.CspParameters parameters = new System.Security.Cryptography.CspParameters();
            parameters.Flags = System.Security.Cryptography.CspProviderFlags.UseMachineKeyStore;
            rsa = new System.Security.Cryptography.RSACryptoServiceProvider(parameters);
            rsa.FromXmlString(EncodedStringTable.LoadText401());
        }

        /// <summary>
        /// The signed text is Licensee, Hosts and Mode joined with no separator, hashed as ASCII
        /// with SHA-1. A null field adds nothing. A null or invalid Signature makes
        /// FromBase64String throw.
        /// </summary>
        internal bool VerifySignature(LicenseData data) {
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            builder.Append(data.Licensee);
            builder.Append(data.Hosts);
            builder.Append(data.Mode);

            byte[] bytes = System.Text.Encoding.ASCII.GetBytes(builder.ToString());
            System.Security.Cryptography.SHA1Managed managed = new System.Security.Cryptography.SHA1Managed();
            byte[] rgbHash = managed.ComputeHash(bytes);

            byte[] rgbSignature = System.Convert.FromBase64String(data.Signature);
            return rsa.VerifyHash(rgbHash, null, rgbSignature);
        }
    }
}
namespace Licensing
{
    internal sealed partial class LicenseKeyStore
    {
        private static string registeredUser;

        private static string registeredCompany;

        private static string registrationToken;

        public LicenseKeyStore()
        {
        }
    }
}
namespace Licensing {
    using System;
    internal sealed partial class LicenseCache
    {
        public LicenseCache()
        {
        }
        /// <summary>
        /// Keys are stored per component type, XOR-encoded. The table is shared by all instances
        /// for the life of the process.
        /// </summary>
        private static System.Collections.Hashtable cache = new System.Collections.Hashtable();
    }
}
