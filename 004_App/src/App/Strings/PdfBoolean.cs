/*
 * Boolean object whose TryParse reads the next token with bool.TryParse. That call ignores case
 * and surrounding whitespace and leaves value false on failure.
 */
using System;

namespace App.Strings
{
	internal class PdfBoolean : PdfObject
	{
		private bool value;

		internal PdfBoolean()
		{
			this.Kind = PdfObjectType.Boolean;
		}

		internal PdfBoolean(bool value)
		{
			this.Kind = PdfObjectType.Boolean;
			this.value = value;
		}

		internal override bool TryParse(PdfTokenSource source)
		{
			return bool.TryParse(source.ReadToken(), out this.value);
		}
	}
}
