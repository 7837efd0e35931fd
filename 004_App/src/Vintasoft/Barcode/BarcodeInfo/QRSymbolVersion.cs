using System;

namespace Vintasoft.Barcode.BarcodeInfo
{
    /// <summary>
    /// Version (size) of a QR symbol.
    /// </summary>
    public enum QRSymbolVersion
    {
        Undefined,
    }
}
