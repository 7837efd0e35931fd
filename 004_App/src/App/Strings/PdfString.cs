/*
 * String object that keeps the raw text of either a literal or a hex string and decodes it lazily.
 * Value() converts on first use through PdfStringEncoding and caches the result.
 */
using System;

namespace App.Strings
{
	internal partial class PdfString : PdfObject
	{
		private string value;

		private string literalText;

		private string hexText;

		private bool isHex;

		private byte[] bytes;

		[System.Runtime.CompilerServices.SpecialName]
		internal string HexText()
		{
			return this.hexText;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal string Value()
		{
			// value is null after parsing and is filled on the first call; with neither hex nor
			// literal text it stays null.
			if (this.value == null)
			{
				if (this.isHex)
				{
					this.value = PdfStringEncoding.cip(ByteCodec.BytesToString(this.cgl()));
				}
				else if (this.literalText != null)
				{
					this.value = PdfStringEncoding.cio(this.literalText);
				}
			}
			return this.value;
		}

		internal PdfString()
		{
			this.Kind = PdfObjectType.String;
		}

		internal PdfString(string value)
		{
			this.Kind = PdfObjectType.String;
			this.value = value;
			this.isHex = false;
		}

		internal override bool TryParse(PdfTokenSource source)
		{
			this.value = source.ReadToken();
			bool result;
			// A token wrapped in parentheses is a literal, so "(abc)" keeps abc as literalText.
			if (this.value[0] == '(' && this.value[this.value.Length - 1] == ')')
			{
				this.literalText = this.value.Substring(1, this.value.Length - 2);
				this.value = null;
				this.isHex = false;
				result = true;
			}
			else if (this.value == BlobTextReader.ҹ())
			{
				// A hex string opens with the BlobTextReader.ҹ() token, and its tokens are joined
				// until the BlobTextReader.Һ() token. A token whose first character is not a hex
				// digit fails the parse.
				this.hexText = "";
				string text;
				while ((text = source.ReadToken()) != BlobTextReader.Һ())
				{
					if (ByteCodec.HexDigitValue(text[0]) > 15)
					{
						result = false;
						return result;
					}
					this.hexText += text;
				}
				this.value = null;
				this.isHex = true;
				result = true;
			}
			else
			{
				result = false;
			}
			return result;
		}
	}
}
