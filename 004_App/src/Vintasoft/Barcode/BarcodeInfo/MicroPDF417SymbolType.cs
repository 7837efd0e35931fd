using System;

namespace Vintasoft.Barcode.BarcodeInfo
{
    /// <summary>
    /// Size of a MicroPDF417 symbol.
    /// </summary>
    public enum MicroPDF417SymbolType
    {
    }
}
