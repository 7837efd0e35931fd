using System;

namespace Vintasoft.Barcode.BarcodeInfo
{
    /// <summary>
    /// Error correction level of PDF417.
    /// </summary>
    public enum PDF417ErrorCorrectionLevel
    {
        Undefined,
    }
}
