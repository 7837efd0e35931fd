using System;

namespace Vintasoft.Barcode.BarcodeInfo
{
    /// <summary>
    /// Type of an Aztec symbol.
    /// </summary>
    public enum AztecSymbolType
    {
        Undefined,
        Compact,
        FullRange,
        Rune,
    }
}
