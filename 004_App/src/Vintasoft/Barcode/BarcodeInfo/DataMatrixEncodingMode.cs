using System;

namespace Vintasoft.Barcode.BarcodeInfo
{
    /// <summary>
    /// Encoding mode of a Data Matrix value item.
    /// </summary>
    public enum DataMatrixEncodingMode
    {
    }
}
