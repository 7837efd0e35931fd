using System;

namespace Vintasoft.Barcode.BarcodeInfo
{
    /// <summary>
    /// Encoding mode of PDF417.
    /// </summary>
    public enum PDF417EncodingMode
    {
        Undefined,
    }
}
