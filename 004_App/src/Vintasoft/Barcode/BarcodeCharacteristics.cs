using System;

namespace Vintasoft.Barcode
{
    /// <summary>
    /// Hints about the barcodes in an image.
    /// </summary>
    public enum BarcodeCharacteristics
    {
        Undefinded,
    }
}
