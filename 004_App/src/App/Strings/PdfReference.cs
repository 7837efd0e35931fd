/*
 * Reference to an indirect object by number and generation, parsed from three tokens and resolved
 * through its document. Equality and hashing use only the number and generation, so references
 * from different documents with the same pair are equal.
 */
namespace App.Strings
{
	internal class PdfReference : PdfDirectObject
	{
		private static byte[] ReferenceSuffix = new byte[]
		{
			(byte)' ',
			(byte)'0',
			(byte)' ',
			(byte)'R'
		};

		private int objectNumber;

		private int generation;

		internal PdfReference(PdfDocument document) : base(document)
		{
			this.Kind = PdfObjectType.Reference;
			this.generation = 0;
		}

		internal PdfReference(PdfDocument document, int objectNumber, int generation) : base(document)
		{
			this.Kind = PdfObjectType.Reference;
			this.objectNumber = objectNumber;
			this.generation = generation;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal int ObjectNumber()
		{
			return this.objectNumber;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal int Generation()
		{
			return this.generation;
		}

		internal PdfIndirectObject Resolve()
		{
			// The lookup is delegated to the owning document's ejl.
			return this._document.ejl(this);
		}

		internal override bool TryParse(PdfTokenSource source)
		{
			// All three tokens are read before any check, so they are consumed even when parsing
			// fails. The third must equal BlobTextReader.ә().
			string numberText = source.ReadToken();
			string generationText = source.ReadToken();
			return source.ReadToken() == BlobTextReader.ә() && ByteCodec.TryParseInt(numberText, out this.objectNumber) && ByteCodec.TryParseInt(generationText, out this.generation);
		}

		public override string ToString()
		{
			return string.Format(BlobTextReader.Ә(), this.objectNumber, this.generation);
		}

		public override bool Equals(object obj)
		{
			PdfReference other = obj as PdfReference;
			return other != null && (this.ObjectNumber() == other.ObjectNumber() && this.Generation() == other.Generation());
		}

		public override int GetHashCode()
		{
			// Consistent with Equals: object 12, generation 0 hashes to 372, and unchecked lets
			// large numbers wrap instead of throwing.
			return unchecked(this.objectNumber * 31 + this.generation);
		}

		/// <summary>
		/// The copy shares the same document.
		/// </summary>
		internal PdfReference Clone()
		{
			return new PdfReference(this._document, this.objectNumber, this.generation);
		}
	}
}
