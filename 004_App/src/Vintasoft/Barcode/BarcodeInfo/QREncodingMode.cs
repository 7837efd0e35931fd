using System;

namespace Vintasoft.Barcode.BarcodeInfo
{
    /// <summary>
    /// Encoding mode of a QR value item.
    /// </summary>
    public enum QREncodingMode
    {
        Undefined,
        Byte,
        KanjiShiftJis,
    }
}
