using System;

namespace Vintasoft.Barcode.BarcodeInfo
{
    /// <summary>
    /// Checksum of an MSI barcode.
    /// </summary>
    public enum MSIChecksumType
    {
        Mod10,
    }
}
