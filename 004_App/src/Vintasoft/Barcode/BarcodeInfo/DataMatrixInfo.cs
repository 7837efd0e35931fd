/*
 * Pairs a Data Matrix value with the symbol layout set later through SetSymbol. ToString joins
 * Value, stored text and the symbol's text, so it needs a symbol set first.
 */
using App.Strings;

namespace Vintasoft.Barcode.BarcodeInfo
{
	public class DataMatrixInfo : BarcodeInfo2D
	{
		private DataMatrixSymbol symbol;

		internal DataMatrixInfo()
		{
		}

		public DataMatrixSymbol Symbol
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

		internal void SetSymbol(DataMatrixSymbol symbol)
		{
			this.symbol = symbol;
		}
	}
}
