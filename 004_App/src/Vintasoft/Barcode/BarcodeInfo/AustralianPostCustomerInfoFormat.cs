using System;

namespace Vintasoft.Barcode.BarcodeInfo
{
    /// <summary>
    /// Format of the customer information field of an Australian Post barcode.
    /// </summary>
    public enum AustralianPostCustomerInfoFormat
    {
        None,
        TableN,
        TableC,
        Custom,
    }
}
