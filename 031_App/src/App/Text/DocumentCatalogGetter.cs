/*
 * Supplies the catalog of the PDF document that owns the page being processed, as a named property
 * read while content stream commands are processed.
 */
using Vintasoft.Imaging.Pdf.Processing;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Processing.Analyzers;

namespace App.Text
{
	/// <summary>
	/// Gets PDF document catalog.
	/// </summary>
	internal class DocumentCatalogGetter : PropertyGetter<PdfContentStreamCommandProcessingParams, PdfDocumentCatalog>
	{
		internal DocumentCatalogGetter()
			:base(StringTable.DocumentCatalogGetterName())
		{
		}

		public override bool TryGetPropertyValue(PdfContentStreamCommandProcessingParams target, out PdfDocumentCatalog value)
		{
			// Walks from the processed page to its owning document, then to that document's
			// catalog.
			value = target.GetPage().Document.Catalog;
			// Success is reported unconditionally.
			return true;
		}
	}
}
