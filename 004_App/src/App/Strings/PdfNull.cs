/*
 * Null object: a keyword matched against PdfNameTable.ciu, whose Kind this constructor resets to
 * Null after the base constructor has set it.
 */
namespace App.Strings
{
	internal class PdfNull : PdfKeyword
	{
		internal PdfNull() : base(PdfNameTable.ciu)
		{
			this.Kind = PdfObjectType.Null;
		}
	}
}
