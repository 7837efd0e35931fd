/*
 * Indirect object holding its number, generation, parsed value and optional stream, created either
 * by parsing or with explicit numbers. TryParse reads the number and generation, expects
 * PdfNameTable.cpi, then hands the rest to chi.
 */
namespace App.Strings
{
	internal partial class PdfIndirectObject : PdfDirectObject
	{
		private int objectNumber;

		private int generation;

		private PdfObject value;

		private PdfStreamObject stream;

		private PdfDictionary dictionary;

		/// <summary>
		/// usesLength starts true unless a constructor or UsesLength changes it, and streamLength
		/// starts at -1.
		/// </summary>
		private bool usesLength = true;

		private long streamLength = -1L;

		internal PdfIndirectObject(PdfDocument document) : base(document)
		{
			this.Kind = PdfObjectType.Object;
		}

		internal PdfIndirectObject(PdfDocument document, bool usesLength) : base(document)
		{
			this.Kind = PdfObjectType.Object;
			this.usesLength = usesLength;
		}

		internal PdfIndirectObject(PdfDocument document, int objectNumber, int generation) : base(document)
		{
			this.Kind = PdfObjectType.Object;
			this.objectNumber = objectNumber;
			this.generation = generation;
			// Only objects created with explicit numbers start marked as changed.
			this._changed = true;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal void UsesLength(bool value)
		{
			this.usesLength = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal long StreamLength()
		{
			return this.streamLength;
		}

		internal override bool TryParse(PdfTokenSource source)
		{
			// The && chain stops at the first failing step, and tokens already read are not put
			// back.
			return ByteCodec.TryParseInt(source.ReadToken(), out this.objectNumber) && ByteCodec.TryParseInt(source.ReadToken(), out this.generation) && source.ReadToken() == PdfNameTable.cpi && this.chi(source);
		}
	}
}
