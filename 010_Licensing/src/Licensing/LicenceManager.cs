using System;

namespace Licensing
{
    /// <summary>
    /// The program's view of its licence: one LicenseChecker, loaded on first use, and the state
    /// it last read from the licence.
    /// </summary>
    internal static class LicenceManager
    {
        private static LicenseChecker checker;

        internal static bool IsValid { get; set; }
        internal static bool IsTrial { get; set; }
        internal static bool IsExpired { get; set; }
        internal static bool IsLicensed { get { return IsValid && !IsTrial; } }
        internal static bool IsEnabled { get { return IsValid && !IsExpired; } }
        internal static string Edition { get; set; }
        internal static string Company { get; set; }
        internal static string SerialNumber { get; set; }
        internal static DateTime MaintenaceUntil { get; set; }
        internal static int PagesPerMonths { get; set; }
        internal static int RemainingTrialDays { get; set; }
        internal static string LastErrorInReadableForm { get; set; }
        internal static string validationMessage { get; set; }

        private static LicenseChecker Checker
        {
            get
            {
                if (checker == null)
                {
                    checker = new LicenseChecker();
                    IsValid = checker.LoadLicense();
                }
                return checker;
            }
        }

        /// <summary>
        /// Loads the licence and, when asked, confirms it with the licence server.
        /// </summary>
        internal static bool ValidateLicense(bool online)
        {
            IsValid = Checker.LoadLicense() && (!online || Checker.ValidateOnline());
            return IsValid;
        }

        internal static bool ValidateCurrentLicence(bool online)
        {
            return ValidateLicense(online);
        }

        internal static bool ActivateLicense(string serialNumber)
        {
            IsValid = Checker.ActivateLicense(serialNumber);
            return IsValid;
        }

        internal static bool DeactivateLicense()
        {
            bool deactivated = Checker.DeactivateLicense();
            if (deactivated)
                IsValid = false;
            return deactivated;
        }

        internal static bool ReactivateLicense()
        {
            IsValid = Checker.ReactivateLicense();
            return IsValid;
        }

        /// <summary>
        /// 0 without a valid licence, 1 for a trial, 2 for a full licence.
        /// </summary>
        internal static int GetLicenseLevel()
        {
            return !IsValid ? 0 : IsTrial ? 1 : 2;
        }

        internal static bool IsFeatureEnabled(string feature)
        {
            return IsEnabled && Checker.HasFeature(feature);
        }
    }
}
