using System;

namespace Vintasoft.Barcode.BarcodeInfo
{
    /// <summary>
    /// Encoding mode of a MaxiCode symbol.
    /// </summary>
    public enum MaxiCodeEncodingMode
    {
        Mode4,
    }
}
