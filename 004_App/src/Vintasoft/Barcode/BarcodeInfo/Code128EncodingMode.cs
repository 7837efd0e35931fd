using System;

namespace Vintasoft.Barcode.BarcodeInfo
{
    /// <summary>
    /// Encoding mode of Code 128.
    /// </summary>
    public enum Code128EncodingMode
    {
        Undefined,
    }
}
