using System;

namespace Vintasoft.Barcode.BarcodeInfo
{
    /// <summary>
    /// Error correction level of a QR symbol.
    /// </summary>
    public enum QRErrorCorrectionLevel
    {
        M,
    }
}
