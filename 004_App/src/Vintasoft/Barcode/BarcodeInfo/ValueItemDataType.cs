using System;

namespace Vintasoft.Barcode.BarcodeInfo
{
    /// <summary>
    /// Kind of data a value item holds.
    /// </summary>
    public enum ValueItemDataType
    {
        TextData,
        NumericData,
        BinaryData,
        NonDataFlag,
    }
}
