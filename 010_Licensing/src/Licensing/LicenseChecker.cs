/*
 * Keeps one static ExtendedLicense that every instance shares, so LoadLicense must run first: the
 * properties and most methods dereference it and throw a NullReferenceException while it is null.
 * LoadLicense searches the executable's folder and a folder under local application data,
 * validates what it finds and accepts trial licenses. Activation sends a serial number, saves the
 * returned license XML and reloads it. Deactivation deletes a file derived from the same path and
 * reloads, and reactivation chains the two. Online and activation failures become translated
 * messages in LicenceManager.LastErrorInReadableForm instead of exceptions.
 */
namespace Licensing
{
	using System;
	using System.ComponentModel.Design;
    using System.IO;
	using System.Threading;
	using System.Diagnostics;
    using System.Globalization;
    using Ionic.Zip;
    using System.Management;
	using SkyXoft.BusinessSolutions.LicenseManager.Protector;
    using System.Linq;
    using System.Net;
    using NLog;
    /// <summary>
    /// Loads, validates, activates and deactivates the product license.
    /// </summary>
    internal partial class LicenseChecker
    {
        #region embedded keys

        private const string PublicKeyXml = @"<RSAKeyValue><Modulus>PUBLIC_KEY_PLACEHOLDER</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";

        #endregion

        #region Variable Declarations

        /// <summary>
        /// Stores the license object.
        /// </summary>
        private static SkyXoft.BusinessSolutions.LicenseManager.Protector.ExtendedLicense license = null;

        /// <summary>
        /// Path to the file where license is stored.
        /// </summary>
        internal static readonly string LicenseFilePath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + StringTable.Get(14204);

        /// <summary>
        /// Stores the last error message in readable form.
        /// </summary>
        private string lastReadableErrorMessage;

        private static Logger logger = LogManager.GetCurrentClassLogger();

        #endregion


		#region Propeties

        /// <summary>
        /// Filled only by ValidateOnline, with the library's InvalidReason when the license is not
        /// genuine. Unlike the license, this is per instance.
        /// </summary>
        internal string LastReadableErrorMessageFromServer
        {
            get { return lastReadableErrorMessage; }
            set { lastReadableErrorMessage = value; }
        }

        /// <summary>
        /// Returns true if license is activated.
        /// </summary>
        internal bool IsLicenseActivated
        {
            get
            {
                return license.IsActivated;
            }
        }

        /// <summary>
        /// Returns true if license is subscription.
        /// </summary>
        internal bool IsSubscribed
        {
            get
            {
                return license.IsSubscription;
            }
        }

        /// <summary>
        /// Returns true if license is not expired.
        /// </summary>
        internal bool IsSubscriptionCurrent
        {
            get
            {
                // An exception from the library counts as not current and is logged as a warning
                // instead of reaching the caller.
                try
                {
                    return license.IsSubscriptionActive;
                }
                catch (Exception ex)
                {
                    logger.Warn(ex, StringTable.Get(25179));
                    return false;
                }
            }
        }

        /// <summary>
        /// Returns date of license activation.
        /// </summary>
        internal DateTime LicenseCreatedDate
        {
            get
            {
                return license.CreatedDate;
            }
        }

        /// <summary>
        /// Returns hardware ID.
        /// </summary>
        internal string HardwareId
        {
            get
            {
                return license.HardwareID;
            }
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Returns hardware ID.
        /// </summary>
        internal static string GetHardwareId()
        {
            // Reads the ID from a fresh ExtendedLicense, so it does not touch the shared static
            // license.
            return new ExtendedLicense().HardwareID;
        }

        /// <summary>
        /// Returns expire at date.
        /// </summary>
        private static DateTime GetExpirationDate()
        {
            DateTime expDate;
            try
            {
                // Two formats are tried in turn on the same property, and the first that parses
                // wins.
                if (
                    !DateTime.TryParseExact(license.GetProperty(StringTable.Get(25333)), StringTable.Get(25366),
                                            CultureInfo.InvariantCulture, DateTimeStyles.None, out expDate)
                    &&
                    !DateTime.TryParseExact(license.GetProperty(StringTable.Get(25333)), StringTable.Get(25387),
                                            CultureInfo.InvariantCulture, DateTimeStyles.None, out expDate)
                    )
                {
                    // If neither format parses, the expiry falls back to 90 days after creation,
                    // so a license created on day D expires on day D plus 90.
                    expDate = license.CreatedDate.AddDays(90);
                }
            }
            catch (Exception ex)
            {
                logger.Debug(ex.ToString);
                // An exception while reading the property gets the same 90-day fallback.
                expDate = license.CreatedDate.AddDays(90);
            }
            return expDate;
        }

        /// <summary>
        /// Obtain valid license, if it exists.
        /// </summary>
        internal bool LoadLicense()
        {
            try
            {
                string execDir = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                logger.Trace(StringTable.Get(25722));
                // Framework startup comes before any license is created. The object on the next
                // line is replaced by GetLicense straight away.
                LicenseSpotFramework.Startup();
                license = new ExtendedLicense();
                // The executable's folder is searched before LicenseFilePath. A null result means
                // no license was found, and the method then returns false without validating.
                license = ExtendedLicenseManager.GetLicense(typeof(LicenseChecker), this, new LicenseValidationInfo() { SearchPaths = new[] { execDir, LicenseFilePath } }, StringTable.Get(25777));
                if (license == null)
                {
                    return false;
                }
                logger.Trace(StringTable.Get(26609));
                // Serial numbers that do not contain the string-table marker, compared in lower
                // case, run without secure storage. ActivateLicense applies the same rule to the
                // serial it is given.
                if (!license.SerialNumber.ToLower().Contains(StringTable.Get(23260)))
                    license.DisableSecureStorage();

                bool isValid = license.Validate();

                // State is refreshed whether or not validation passed.
                UpdateLicenseState();

                // A trial license loads even when Validate fails.
                return isValid || license.IsTrial;
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                return false;
            }
        }

        /// <summary>
        /// Checks if license is Genuine
        /// </summary>
        internal bool CheckGenuine()
        {
            return license.IsGenuine();
        }

        /// <summary>
        /// Replaces special chars with their respective escape codes.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeSpecialChars(string value)
        {
            // Replaces one fixed substring with another. A null value throws.
            return value.Replace(StringTable.Get(26650), StringTable.Get(26661));
        }

        /// <summary>
        /// Returns true if the online license server is reachable and confirms the license as genuine.
        /// </summary>
        internal bool ValidateOnline()
        {
            // The address comes from the string table. The timeout is 5000 milliseconds.
            var request = (HttpWebRequest)WebRequest.Create(StringTable.Get(26664));
            request.Timeout = 5000;
            try
            {
                // Only a 200 status goes on to the genuineness check. Other statuses that do not
                // throw are traced and end in false, and a WebException also gives false.
                using (var response = (HttpWebResponse)request.GetResponse())
                {
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        bool isGenuine;
                        try
                        {
                            // An exception here gives false, so a library failure never counts as
                            // genuine.
                            isGenuine = license.IsGenuine();
                        }
                        catch (Exception exc)
                        {
                            logger.Warn(exc, StringTable.Get(26798));
                            return false;
                        }
                        if (!isGenuine)
                        {
                            LastReadableErrorMessageFromServer = license.InvalidReason;
                            logger.Debug(StringTable.Get(26940) + license.InvalidReason);
                            ConfigUpdater.LogError(null, "", StringTable.Get(27019));
                            ConfigUpdater.LogWarning(StringTable.Get(27019));

                            // An empty reason, or one containing the marker also checked in
                            // ActivateLicense, gets the translated message for a deactivated
                            // license. Both branches return false, because isGenuine is false.
                            if (String.IsNullOrEmpty(license.InvalidReason) || license.InvalidReason.ToLower().Contains(StringTable.Get(27229)))
                            {
                                LicenceManager.LastErrorInReadableForm = Localizer.Translate(StringTable.Get(27278));
                                return false; // if deactivated
                            }
                        }
                        return isGenuine;
                    }
                    else
                    {
                        logger.Trace(StringTable.Get(26745));
                    }
                }
            }
            catch (WebException)
            {
                return false;
            }
            return false;
        }

        /// <summary>
        /// Activate license below subscription expiration date.
        /// </summary>
        internal bool ActivateLicense(string serialNumber)
        {
            try
            {
                if (!serialNumber.ToLower().Contains(StringTable.Get(23260)))
                    license.DisableSecureStorage();

                // The returned XML is parsed into a separate license first, so an empty result
                // leaves the current license and the file on disk unchanged.
                string licenseXml = license.Activate(serialNumber, false);
                ExtendedLicense newLicense = new ExtendedLicense();
                newLicense.FromXmlString(licenseXml);

                if (!newLicense.IsEmpty)
                {
                    // The file is saved before the shared license is reloaded from the same XML.
                    // The result of Validate is not checked.
                    ExtendedLicenseManager.SaveNewFile(licenseXml, LicenseFilePath);

                    license.FromXmlString(licenseXml);
                    license.Validate();

                    // Its return value is ignored, so success does not depend on it.
                    ConfirmActivation();

                    UpdateLicenseState();

                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception exc)
            {
                // The exception text is lower-cased and matched against three markers in order,
                // and the first match sets the message. Otherwise the raw text goes into a generic
                // translated message. A null serialNumber also ends here, through the
                // NullReferenceException from ToLower.
                if (exc.Message.ToLower().Contains(StringTable.Get(27341)))
                {
                    LicenceManager.LastErrorInReadableForm = Localizer.Translate(StringTable.Get(27380));
                    return false;
                }
                if (exc.Message.ToLower().Contains(StringTable.Get(27447)))
                {
                    LicenceManager.LastErrorInReadableForm = Localizer.Translate(StringTable.Get(27492));
                    return false;
                }
                if (exc.Message.ToLower().Contains(StringTable.Get(27229)))
                {
                    LicenceManager.LastErrorInReadableForm = Localizer.Translate(StringTable.Get(27278));
                    return false; // if deactivated
                }
                LicenceManager.LastErrorInReadableForm = string.Format(Localizer.Translate(StringTable.Get(27555)), exc.Message);

                return false;
            }
        }

        /// <summary>
        /// Always returns false.
        /// </summary>
        internal bool ConfirmActivation()
        {
            return false;
        }

        /// <summary>
        /// Deactivates activated subscription.
        /// </summary>
        internal bool DeactivateLicense()
        {
            // Runs outside any try block, so exceptions from the library reach the caller.
            bool deactivated = license.Deactivate();

            if (deactivated)
            {
                // The deleted file is LicenseFilePath plus a suffix. File.Delete does not throw
                // when the file is missing.
                File.Delete(LicenseFilePath + StringTable.Get(27618));
                license = null;
                // Reloads without the search paths that LoadLicense uses, so the result can be
                // null, and the properties then throw.
                license = ExtendedLicenseManager.GetLicense(typeof(LicenseChecker), this, StringTable.Get(25777));
            }

            return deactivated;
        }

        /// <summary>
        /// Reactivates subscription that is about to expire.
        /// </summary>
        internal bool ReactivateLicense()
        {
            // Only an activated license that is genuine at this moment is reactivated.
            if (license.IsActivated && license.IsGenuine())
            {
                // The serial is captured before deactivating, so the same serial can be activated
                // again.
                string serial = license.SerialNumber;
                if (license.Deactivate())
                {
                    // If activation fails here, the license stays deactivated and the reason is in
                    // LicenceManager.LastErrorInReadableForm.
                    return ActivateLicense(serial);
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        #endregion
	}
}
