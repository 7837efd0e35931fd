using System;

namespace Vintasoft.Barcode.BarcodeInfo
{
    /// <summary>
    /// Encoding mode of an Aztec symbol.
    /// </summary>
    public enum AztecEncodingMode
    {
        Undefined,
    }
}
