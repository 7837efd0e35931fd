/*
 * Common base of PdfInteger and PdfReal, so callers can read either as a float.
 */
namespace App.Strings
{
	internal abstract class PdfNumeric : PdfObject
	{
		[System.Runtime.CompilerServices.SpecialName]
		internal abstract float FloatValue();
	}
}
