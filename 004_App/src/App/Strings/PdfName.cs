/*
 * Name object. TryParse expects the BlobTextReader.һ() token and then takes the following token as
 * the name.
 */
namespace App.Strings
{
	internal class PdfName : PdfObject
	{
		private string name;

		/// <summary>
		/// Set only by the string constructor; TryParse fills name instead.
		/// </summary>
		private string presetName;

		internal PdfName()
		{
			this.Kind = PdfObjectType.Name;
		}

		internal PdfName(string name)
		{
			this.Kind = PdfObjectType.Name;
			this.presetName = name;
		}

		internal override bool TryParse(PdfTokenSource source)
		{
			if (source.ReadToken() != BlobTextReader.һ())
			{
				return false;
			}
			// The next token is only peeked. If it is a single '(', '/', '<', '>' or '[', the name
			// is empty and that token is left for the next parser.
			string next = source.PeekToken();
			bool isEmpty = false;
			if (next.Length == 1)
			{
				switch (next[0])
				{
				case '(':
				case '/':
				case '<':
				case '>':
				case '[':
					isEmpty = true;
					break;
				}
			}
			if (isEmpty)
			{
				this.name = "";
			}
			else
			{
				this.name = source.ReadToken();
			}
			return true;
		}
	}
}
