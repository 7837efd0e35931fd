/*
 * Integer object parsed with ByteCodec.TryParseInt, so only an optional sign followed by decimal
 * digits is accepted.
 */
namespace App.Strings
{
	internal class PdfInteger : PdfNumeric
	{
		private int value;

		internal PdfInteger()
		{
			this.Kind = PdfObjectType.Integer;
		}

		internal PdfInteger(int value)
		{
			this.Kind = PdfObjectType.Integer;
			this.value = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal int IntValue()
		{
			return this.value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override float FloatValue()
		{
			// Widening to float loses precision above 2^24, so 16777217 returns 16777216.
			return this.IntValue();
		}

		internal override bool TryParse(PdfTokenSource source)
		{
			return ByteCodec.TryParseInt(source.ReadToken(), out this.value);
		}
	}
}
