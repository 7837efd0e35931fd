/*
 * Holds one license's terms as plain settable properties with no checks of its own. The
 * Serializable attribute lets standard .NET serialization store or copy the whole object.
 */
using System;

namespace BarcodeOCR.Core.License
{
    [Serializable]
    public class License
    {
        public License()
        {
        }

        public const string UniversalHardwareIdMarker = "*";

        public string Version { get; set; }
        public string Company { get; set; }
        public string SerialNumber { get; set; }
        public bool IsTrial { get; set; }
        public string Edition { get; set; }
        public DateTime MaintenanceUntil { get; set; }
        public DateTime RunsUntil { get; set; }
        public string HardwareId { get; set; }
        public int PagesPerMonth { get; set; }
    }
}
