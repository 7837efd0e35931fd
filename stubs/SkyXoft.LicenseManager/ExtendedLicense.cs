// Stand-in for the SkyXoft licence manager (namespace SkyXoft.BusinessSolutions.LicenseManager.Protector), a
// licence service client. No licence service can be reached from here, so this stand-in always refuses: the
// licence it hands out is empty and never valid, genuine or activated, and activation is refused.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace SkyXoft.BusinessSolutions.LicenseManager.Protector
{
    public static class LicenseSpotFramework
    {
        public static void Startup() { }
    }

    public class LicenseValidationInfo
    {
        public string[] SearchPaths { get; set; }
    }

    public class ExtendedLicense
    {
        private const string Refusal = "The licence service refused the request: no licence service is available.";

        public string SerialNumber { get; private set; } = string.Empty;
        public bool IsEmpty { get { return string.IsNullOrEmpty(SerialNumber); } }
        public bool IsActivated { get { return false; } }
        public bool IsTrial { get { return false; } }
        public bool IsSubscription { get { return false; } }
        public bool IsSubscriptionActive { get { return false; } }
        public DateTime CreatedDate { get; private set; } = DateTime.MinValue;
        public string InvalidReason { get; private set; } = string.Empty;

        /// <summary>An id of this machine: a hash of its name and user domain.</summary>
        public string HardwareID
        {
            get
            {
                using (var sha = SHA1.Create())
                {
                    byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + "|" + Environment.UserDomainName));
                    return BitConverter.ToString(hash, 0, 8).Replace("-", "");
                }
            }
        }

        public void DisableSecureStorage() { }

        public bool Validate()
        {
            InvalidReason = Refusal;
            return false;
        }

        public bool IsGenuine()
        {
            InvalidReason = Refusal;
            return false;
        }

        public string Activate(string serialNumber, bool secureStorage)
        {
            throw new InvalidOperationException(Refusal);
        }

        public bool Deactivate()
        {
            return false;
        }

        public void FromXmlString(string xml)
        {
            // An activation answer would be read here; the service never gives one, so the licence stays empty.
        }

        public string GetProperty(string name)
        {
            return null;
        }
    }

    public static class ExtendedLicenseManager
    {
        public static ExtendedLicense GetLicense(Type type, object instance, string key)
        {
            return new ExtendedLicense();
        }

        public static ExtendedLicense GetLicense(Type type, object instance, LicenseValidationInfo info, string key)
        {
            return new ExtendedLicense();
        }

        public static void SaveNewFile(string xml, string path)
        {
            File.WriteAllText(path, xml);
        }
    }
}
