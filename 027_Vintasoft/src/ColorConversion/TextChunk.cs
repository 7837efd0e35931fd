/*
 * Holds a keyword and text pair stored as keyword bytes, a zero separator, then text bytes. Chunks
 * read from a source decode lazily on the first Keyword call. Chunks built from strings check that
 * the keyword is 1 to 79 characters and take the length as one byte per character.
 */
using System;
using System.Text;
using Vintasoft.Imaging.Codecs.ImageFiles;

namespace ColorConversion
{
	internal partial class TextChunk : PngChunk
	{
		private static Encoding latin1Encoding;

		private string keyword;

		private string text;

		static TextChunk()
		{
			// If the Latin-1 code page cannot be loaded, the field stays null.
			try
			{
				TextChunk.latin1Encoding = Encoding.GetEncoding(28591);
			}
			catch
			{
			}
		}

		internal TextChunk(ImageFileSource source, uint length) : base(source, length, StringTable.TextChunkType())
		{
		}

		internal TextChunk(string keyword, string text) : base(StringTable.TextChunkType())
		{
			if (keyword.Length < 1 || keyword.Length > 79)
			{
				throw new ArgumentException();
			}
			this.SetKeywordAndText(keyword, text);
		}

		internal string Keyword()
		{
			if (this.keyword == null)
			{
				this.DecodeData();
			}
			return this.keyword;
		}

		protected override byte[] GetData()
		{
			if (this.keyword == null)
			{
				return this.ReadData();
			}
			byte[] data = new byte[this.DataLength()];
			TextChunk.EncodeString(this.keyword, data, 0);
			data[this.keyword.Length] = 0;
			TextChunk.EncodeString(this.text, data, this.keyword.Length + 1);
			return data;
		}

		protected virtual void SetKeywordAndText(string keyword, string text)
		{
			this.keyword = keyword;
			this.text = text;
			this.SetDataLength((uint)(keyword.Length + 1 + text.Length));
		}

		protected virtual void DecodeData()
		{
			byte[] data;
			// Locked because reading moves the shared stream position.
			lock (this.Source.Stream)
			{
				data = this.ReadData();
			}
			// The search for the zero separator starts at index 1, so the keyword has at least one
			// byte; e.g. "Title", a zero, then "Hi" gives keyword length 5 and text length 2.
			int keywordLength = 1;
			while (keywordLength < data.Length && data[keywordLength] > 0)
			{
				keywordLength++;
			}
			this.keyword = TextChunk.DecodeString(data, 0, keywordLength);
			int textLength = data.Length - keywordLength - 1;
			if (textLength > 0)
			{
				this.text = TextChunk.DecodeString(data, keywordLength + 1, textLength);
				return;
			}
			this.text = "";
		}
	}
}
