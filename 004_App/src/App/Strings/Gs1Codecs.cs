/*
 * Five GS1Codec subclasses that add no behaviour of their own: each only passes four arguments to
 * the base constructor. The arguments are drawn from BlobTextReader texts, the GS1Codec.bar
 * constant and the FNC1 flag name.
 */
namespace App.Strings
{
	internal class Gs1Ean128Codec : Vintasoft.Barcode.GS1.GS1Codec
	{
		/// <summary>
		/// Same trailing pair as the QR and Data Matrix codecs: bar, then the FNC1 name.
		/// </summary>
		internal Gs1Ean128Codec() : base(BlobTextReader.ReadText267(), BlobTextReader.ReadText268(), Vintasoft.Barcode.GS1.GS1Codec.bar, Vintasoft.Barcode.BarcodeInfo.NonDataFlags.Fnc1.Name)
		{

		}
	}
	internal class Gs1Code128Codec : Vintasoft.Barcode.GS1.GS1Codec
	{
        /// <summary>
        /// The third and fourth base arguments are the same ReadText266 text.
        /// </summary>
        internal Gs1Code128Codec()
            : base(BlobTextReader.ReadText264(), BlobTextReader.ReadText265(), BlobTextReader.ReadText266(), BlobTextReader.ReadText266())
		{

		}
	}
    internal class Gs1DatabarCodec : Vintasoft.Barcode.GS1.GS1Codec
	{
        internal Gs1DatabarCodec()
            : base(BlobTextReader.ReadText262(), BlobTextReader.ReadText263(), Vintasoft.Barcode.BarcodeInfo.NonDataFlags.Fnc1.Name, Vintasoft.Barcode.BarcodeInfo.NonDataFlags.Fnc1.Name)
		{

		}
	}
    internal class Gs1QrCodec : Vintasoft.Barcode.GS1.GS1Codec
	{
        internal Gs1QrCodec()
            : base(BlobTextReader.ReadText260(), BlobTextReader.ReadText261(), Vintasoft.Barcode.GS1.GS1Codec.bar, Vintasoft.Barcode.BarcodeInfo.NonDataFlags.Fnc1.Name)
		{

		}
	}
    internal class Gs1DataMatrixCodec : Vintasoft.Barcode.GS1.GS1Codec
    {
        internal Gs1DataMatrixCodec()
            : base(BlobTextReader.ReadText258(), BlobTextReader.ReadText259(), Vintasoft.Barcode.GS1.GS1Codec.bar, Vintasoft.Barcode.BarcodeInfo.NonDataFlags.Fnc1.Name)
        {

        }
    }
}
