namespace Vintasoft.Barcode
{
    /// <summary>
    /// Method that is called for each found barcode to verify it.
    /// </summary>
    public delegate void VerifyBarcodeDelegate(BarcodeReader reader, IBarcodeInfo barcodeInfo);
}
