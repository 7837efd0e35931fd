/*
 * Abstract token reader that the objects parse from. ReadToken consumes the next token, while
 * PdfName uses PeekToken to look ahead and may leave that token for the next parser. ReadObject
 * parses a whole object, and PdfArray treats a null from it as the end of its elements. Position
 * can be read and set, which PdfDictionary uses to step back.
 */
namespace App.Strings
{
	internal abstract class PdfTokenSource
	{
		[System.Runtime.CompilerServices.SpecialName]
		internal abstract long Offset();

		[System.Runtime.CompilerServices.SpecialName]
		internal abstract long Length();

		[System.Runtime.CompilerServices.SpecialName]
		internal abstract void Offset(long value);

		[System.Runtime.CompilerServices.SpecialName]
		internal abstract long Capacity();

		[System.Runtime.CompilerServices.SpecialName]
		internal abstract int Position();

		[System.Runtime.CompilerServices.SpecialName]
		internal abstract void Position(int value);

		[System.Runtime.CompilerServices.SpecialName]
		internal abstract string Token();

		[System.Runtime.CompilerServices.SpecialName]
		internal abstract void Token(string value);

		internal abstract void SkipWhitespace();

		internal abstract PdfObject ReadObject();

		internal abstract void SkipToken();

		internal abstract string ReadToken();

		internal abstract string PeekToken();

		internal abstract byte[] ReadBytes(int length);

		internal abstract void Reset();
	}
}
