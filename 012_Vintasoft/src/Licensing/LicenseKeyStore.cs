namespace Licensing
{
    /// <summary>
    /// Holds what TwainGlobalSettings.Register gives it, nothing else.
    /// </summary>
    internal sealed partial class LicenseKeyStore
    {
        /// <summary>
        /// Each getter below returns null until this has run once; a later call replaces all three
        /// values together. The email argument is what GetRegisteredCompany returns.
        /// </summary>
        internal static void bjj(string user, string email, string regCode)
        {
            registeredUser = user;
            registeredCompany = email;
            registrationToken = regCode;
        }

        internal static string GetRegisteredUser()
        {
            return registeredUser;
        }

        internal static string GetRegisteredCompany()
        {
            return registeredCompany;
        }

        internal static string GetRegistrationToken()
        {
            return registrationToken;
        }
    }
}
