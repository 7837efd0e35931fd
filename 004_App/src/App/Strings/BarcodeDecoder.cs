namespace App.Strings
{
    /// <summary>
    /// Base of the barcode decoders.
    /// </summary>
    internal abstract class BarcodeDecoder
    {
    }
}
