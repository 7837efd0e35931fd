/*
 * Pairs an Aztec barcode value with its symbol layout. The private constructor starts with an
 * Undefined symbol, SetSymbol replaces it, and ToString joins Value with the symbol's own text.
 */
using App.Strings;

namespace Vintasoft.Barcode.BarcodeInfo
{
	public class AztecInfo : BarcodeInfo2D
	{
		private AztecSymbol symbol;

		private AztecInfo()
		{
			this.symbol = new AztecSymbol();
		}

		public AztecSymbol Symbol
		{
			get
			{
				return this.symbol;
			}
		}

		public override string ToString()
		{
			return this.Value + BlobTextReader.ReadText282() + this.symbol.ToString() + BlobTextReader.ReadText283();
		}

		internal void SetSymbol(AztecSymbol symbol)
		{
			this.symbol = symbol;
		}
	}
}
