namespace Vintasoft.Imaging.Pdf.Tree.InteractiveForms
{
    /// <summary>
    /// Specifies available modes of barcode data preparation.
    /// </summary>
    public enum BarcodeDataPreparationMode : int
    {
        /// <summary>
        /// Directly is zero, so data is left uncompressed unless FlateCompression is chosen.
        /// </summary>
        Directly = 0,
        FlateCompression = 1,
    }
}
