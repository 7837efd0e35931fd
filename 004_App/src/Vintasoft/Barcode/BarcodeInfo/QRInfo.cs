/*
 * Holds a QR barcode's symbol and error-correction level in internal fields that other code
 * assigns directly. ToString joins Value, stored text and the symbol's text, so qrSymbol must be
 * set first.
 */
using App.Strings;

namespace Vintasoft.Barcode.BarcodeInfo
{
	public class QRInfo : BarcodeInfo2D
	{
		internal QRSymbol qrSymbol;

		internal QRErrorCorrectionLevel levelOfEcc;

		internal QRInfo()
		{
		}

		public QRSymbol Symbol
		{
			get
			{
				return this.qrSymbol;
			}
		}

		public QRErrorCorrectionLevel ErrorCorrectionLevel
		{
			get
			{
				return this.levelOfEcc;
			}
		}

		public override string ToString()
		{
			return this.Value + BlobTextReader.ReadText282() + this.qrSymbol.ToString() + BlobTextReader.ReadText283();
		}
	}
}
