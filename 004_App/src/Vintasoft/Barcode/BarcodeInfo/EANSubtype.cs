using System;

namespace Vintasoft.Barcode.BarcodeInfo
{
    /// <summary>
    /// Subtype of an EAN/UPC barcode.
    /// </summary>
    public enum EANSubtype
    {
    }
}
