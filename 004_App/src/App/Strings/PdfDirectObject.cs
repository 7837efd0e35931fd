/*
 * Base for objects tied to a PdfDocument, holding that document and a changed flag. The
 * parameterless constructor leaves the document null.
 */
namespace App.Strings
{
	internal abstract class PdfDirectObject : PdfObject
	{
		protected PdfDocument _document;

		protected bool _changed;

		internal PdfDirectObject(PdfDocument document)
		{
			this._document = document;
		}

		internal PdfDirectObject()
		{
		}
	}
}
