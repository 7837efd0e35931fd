/*
 * Checks each UTF-16 unit on its own and throws InvalidCharException for the first prohibited one.
 * Otherwise the text is returned unchanged.
 */
namespace App.Text
{
	internal class ProhibitedCharacterValidator : StringValidator
	{
		private readonly CodePointRanges prohibited;

		internal ProhibitedCharacterValidator(CodePointRanges table)
		{
			this.prohibited = table;
		}

		internal override string Apply(string text)
		{
			for (int i = 0; i < text.Length; i++)
			{
				if (this.prohibited.Contains(text[i]))
					throw new InvalidCharException(text[i]);
			}
			return text;
		}
	}
}
