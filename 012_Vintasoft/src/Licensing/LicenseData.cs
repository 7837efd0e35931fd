namespace Licensing
{
    /// <summary>
    /// The fields of a licence key, as VintasoftLicenseProvider.ParseLicenseData reads them.
    /// </summary>
    internal struct LicenseData
    {
        internal string Licensee;

        internal string Hosts;

        internal string Mode;

        internal string Signature;
    }
}
