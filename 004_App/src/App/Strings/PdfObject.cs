/*
 * Root of the object model. Every object carries its Kind, a parent link that containers set
 * during parsing, and a TryParse that reads tokens from a PdfTokenSource and reports success.
 */
namespace App.Strings
{
	internal abstract class PdfObject
	{
		protected PdfObject _parent;

		internal PdfObjectType Kind;

		[System.Runtime.CompilerServices.SpecialName]
		internal PdfObject Parent()
		{
			return this._parent;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal void Parent(PdfObject parent)
		{
			this._parent = parent;
		}

		internal abstract bool TryParse(PdfTokenSource lex);

		protected PdfObject()
		{
		}
	}
}
