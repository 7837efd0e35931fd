using System;
using System.ComponentModel;
using Vintasoft.Twain;

namespace Tests
{
    /// <summary>
    /// The one place where tests step behind the licence checks of the parts that use
    /// VintasoftLicenseProvider (012): test values go in through the part's own Register call,
    /// and LicenseManager.CurrentContext becomes a design-time context, which the provider
    /// answers without validating. Only tests call this.
    /// </summary>
    public static class TestLicence
    {
        static readonly object sync = new object();
        static bool used;

        public static void Use()
        {
            lock (sync)
            {
                if (used)
                    return;
                new TwainGlobalSettings().Register("Test User", "test@localhost", new string('t', 160));
                LicenseManager.CurrentContext = new DesigntimeContext();
                used = true;
            }
        }

        sealed class DesigntimeContext : LicenseContext
        {
            public override LicenseUsageMode UsageMode
            {
                get { return LicenseUsageMode.Designtime; }
            }
        }
    }
}
