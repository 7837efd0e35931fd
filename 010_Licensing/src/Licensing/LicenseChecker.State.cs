namespace Licensing
{
    using System;

    /// <summary>
    /// Copies what the loaded licence says into LicenceManager.
    /// </summary>
    internal partial class LicenseChecker
    {
        private void UpdateLicenseState()
        {
            DateTime expires = GetExpirationDate();
            LicenceManager.IsTrial = license.IsTrial;
            LicenceManager.SerialNumber = license.SerialNumber;
            LicenceManager.Edition = license.GetProperty(nameof(LicenceManager.Edition));
            LicenceManager.Company = license.GetProperty(nameof(LicenceManager.Company));
            LicenceManager.MaintenaceUntil = expires;
            LicenceManager.IsExpired = expires < DateTime.Today;
            LicenceManager.RemainingTrialDays = license.IsTrial ? Math.Max(0, (expires - DateTime.Today).Days) : 0;
            int pages;
            LicenceManager.PagesPerMonths = int.TryParse(license.GetProperty(nameof(LicenceManager.PagesPerMonths)), out pages) ? pages : 0;
            LicenceManager.validationMessage = license.InvalidReason;
        }

        /// <summary>
        /// A feature is licensed when the licence carries it as a property set to true.
        /// </summary>
        internal bool HasFeature(string feature)
        {
            bool enabled;
            return license != null && bool.TryParse(license.GetProperty(feature), out enabled) && enabled;
        }
    }
}
