/*
 * Declares a reader type fixed to BarcodeType.PDF417, with row limits 3 to 90 and column limits 1
 * to 30.
 */
namespace App.Strings
{
    using Vintasoft.Barcode;

    internal class Pdf417Reader : BarcodeDecoder
    {
        internal const int MinRows = 3;
        internal const int MaxRows = 0x5a;
        internal const int MinColumns = 1;
        internal const int MaxColumns = 30;

        internal Pdf417Reader() : base(BarcodeType.PDF417)
        {
        }
    }
}
