/*
 * Text item marked as numeric data. The public constructor rejects an empty string and any char
 * that fails char.IsDigit, which also accepts non-ASCII Unicode decimal digits. The internal
 * constructor skips both checks.
 */
namespace Vintasoft.Barcode.BarcodeInfo
{
	public sealed class NumericValueItem : TextValueItem
	{
		internal NumericValueItem(string value, bool dummy) : base(ValueItemDataType.NumericData, value)
		{
		}

		public NumericValueItem(string value) : base(ValueItemDataType.NumericData, value)
		{
			if (value == "")
			{
				throw new WriterSettingsException(WriterSettingsExceptionType.DataLengthCanNotBe0);
			}
			for (int i = 0; i < value.Length; i++)
			{
				if (!char.IsDigit(value[i]))
				{
					throw new WriterSettingsException(WriterSettingsExceptionType.UnexpectedSymbol, value[i].ToString());
				}
			}
		}
	}
}
