using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;

namespace Licensing
{
    /// <summary>
    /// Facts about the machine: an id built from its name and network adapters, and the screen size.
    /// </summary>
    internal static class SystemInfo
    {
        private static string hardwareId;

        /// <summary>
        /// Drops the cached id so it is computed again from the current adapters, then logs it.
        /// </summary>
        internal static void Initialize()
        {
            hardwareId = null;
            ConfigUpdater.LogInfo(null, GetHardwareId());
        }

        internal static string GetHardwareId()
        {
            if (hardwareId == null)
            {
                // Loopback is left out and the addresses are sorted, so the order in which
                // adapters are listed does not change the id. Renaming the machine or adding or
                // removing an adapter does change it.
                string macs = string.Join(",", NetworkInterface.GetAllNetworkInterfaces()
                    .Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                    .Select(n => n.GetPhysicalAddress().ToString()).OrderBy(m => m));
                using (var sha = SHA256.Create())
                {
                    byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + "|" + macs));
                    // Only the first 10 hash bytes are kept, giving 20 uppercase hex digits with
                    // the dashes removed.
                    hardwareId = BitConverter.ToString(hash, 0, 10).Replace("-", "");
                }
            }
            return hardwareId;
        }

        internal static void GetScreenSize(out int height, out int width)
        {
            var bounds = Screen.PrimaryScreen.Bounds;
            height = bounds.Height;
            width = bounds.Width;
        }
    }
}
