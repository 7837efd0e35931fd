/*
 * Text item that also records the Data Matrix encoding mode given for its value.
 */
namespace Vintasoft.Barcode.BarcodeInfo
{
	public sealed class DataMatrixTextValueItem : TextValueItem
	{
		private DataMatrixEncodingMode mode;

		public DataMatrixTextValueItem(string value, DataMatrixEncodingMode mode) : base(value)
		{
			this.mode = mode;
		}

		public DataMatrixEncodingMode Mode
		{
			get
			{
				return this.mode;
			}
		}
	}
}
