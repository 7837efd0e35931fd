/*
 * Reads PDF basic objects from a stream token by token, where the first character picks an empty
 * object of the matching type that then parses itself from this reader.
 */
using System.IO;

using Vintasoft.Imaging.Pdf.BasicTypes;

namespace App.Text
{
	internal class PdfObjectParser : ObjectReaderBase
	{
		private PdfString fallbackString = new PdfString();

		internal PdfObjectParser(Stream stream)
			: base(stream)
		{
		}

		private PdfBasicObject CreateObjectForToken(string token)
		{
			// A sign or digit gives a real number when the token contains a dot, so "-3.5" is real
			// and "42" is an integer.
			switch (token[0])
			{
				case '<':
					return new PdfDictionary();
				case '[':
					return new PdfArray();
				case '(':
					return new PdfString();
				case 'f':
					if (token == PdfNameConstants.CachedPdfString009)
						return new PdfBoolean();
					return null;
				case 't':
					if (token == PdfNameConstants.CachedPdfString008)
						return new PdfBoolean();
					return null;
				case '/':
					return new PdfName();
				case 'n':
					if (token == PdfNameConstants.CachedPdfString007)
						return PdfNull.Null;
					return null;
				case '+':
				case '-':
				case '0':
				case '1':
				case '2':
				case '3':
				case '4':
				case '5':
				case '6':
				case '7':
				case '8':
				case '9':
					if (token.IndexOf('.') >= 0)
						return new PdfRealNumber();
					return new PdfIntegerNumber();
				case '.':
					return new PdfRealNumber();
				default:
					return null;
			}
		}

		internal override PdfBasicObject ReadBasicObject()
		{
			string token = ReadNextToken();
			if (token == null)
				return null;
			// The position is saved after the token so that a failed parse can rewind and reread
			// as a string. The fallback instance is replaced only on success, so the object
			// returned is never reused.
			int position = GetPosition();
			PdfBasicObject result = CreateObjectForToken(token);
			if (result == null)
				return null;
			if (result.ReadFrom(this))
				return result;
			SetPosition(position);
			if (fallbackString.ReadFrom(this))
			{
				PdfString parsedString = fallbackString;
				fallbackString = new PdfString();
				return parsedString;
			}
			return null;
		}
	}
}
