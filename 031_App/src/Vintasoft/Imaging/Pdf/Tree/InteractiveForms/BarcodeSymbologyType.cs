namespace Vintasoft.Imaging.Pdf.Tree.InteractiveForms
{
    /// <summary>
    /// Specifies available barcode symbologies.
    /// </summary>
    public enum BarcodeSymbologyType : int
    {
        /// <summary>
        /// Unsupported is zero, so an unset symbology is never taken to be PDF417.
        /// </summary>
        Unsupported = 0,
        PDF417 = 1,
        QRCode = 2,
        DataMatrix = 3,
    }
}
