using System;

namespace Vintasoft.Barcode
{
    /// <summary>
    /// Pixel format of a written barcode image.
    /// </summary>
    public enum BarcodeImagePixelFormat
    {
        Indexed1,
    }
}
