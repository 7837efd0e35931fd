using System;

namespace Vintasoft.Barcode.BarcodeInfo
{
    /// <summary>
    /// Error correction type of a Data Matrix symbol.
    /// </summary>
    public enum DataMatrixSymbolECCType
    {
        Unknown,
        ECC050,
        ECC200,
    }
}
