namespace Vintasoft.Ftp
{
    /// <summary>
    /// Defines variations of login sequence.
    /// </summary>
    public enum LogOnType
    {
        /// <summary>
        /// No firewall: login with USER
        /// </summary>
        NoFirewall = 0,

        /// <summary>
        /// Login with USER@host
        /// </summary>
        SiteHostname = 1,

        /// <summary>
        /// Login with USER, then with USER@host
        /// </summary>
        UserAfterLogOn = 2,

        /// <summary>
        /// Open SITE host, then login with USER
        /// </summary>
        ProxyOpen = 3,

        /// <summary>
        /// Connect to host, then login with USER
        /// </summary>
        Transparent = 4,

        /// <summary>
        /// Login with USER@remotehost firewallID[:port]: default
        /// </summary>
        UserWithNoLogOn = 5,

        /// <summary>
        /// Login with USER@fireId@@remoteHost[:port]
        /// </summary>
        UserFireIdRemoteHost = 6,

        /// <summary>
        /// Login with USER@remotehost@firewallID[:port]
        /// </summary>
        UserRemoteIdRemoteHostFireId = 7,

        /// <summary>
        /// Login with USER@firewallID[:port]@remotehost[:port]/logon sequence
        /// </summary>
        UserRemoteIdFireIdRemoteHost = 8
    }
}
