/*
 * Matches one fixed keyword: TryParse succeeds only when the next token equals the stored string
 * exactly, with case-sensitive ordinal comparison.
 */
namespace App.Strings
{
	internal class PdfKeyword : PdfObject
	{
		private static PdfNull NullInstance = new PdfNull();

		private string keyword;

		internal PdfKeyword(string keyword)
		{
			this.Kind = PdfObjectType.Stream;
			this.keyword = keyword;
		}

		internal override bool TryParse(PdfTokenSource source)
		{
			return source.ReadToken() == this.keyword;
		}
	}
}
