using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Processing;
using Vintasoft.Imaging.Processing.Analyzers;

namespace Vintasoft.Imaging.Pdf.Processing
{
    /// <summary>
    /// Returns the document catalog of a PDF document.
    /// </summary>
    public class PdfDocumentCatalogAnalyzer : Analyzer<PdfDocument, PdfDocumentCatalog>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfDocumentCatalogAnalyzer"/> class.
        /// </summary>
        public PdfDocumentCatalogAnalyzer()
            : base("Document catalog")
        {
        }

        /// <summary>
        /// Returns the document catalog.
        /// </summary>
        public override ProcessingResult Execute(PdfDocument target, ProcessingState processingState)
        {
            return new AnalyzerResult<PdfDocumentCatalog>(this, target, target.Catalog);
        }
    }
}
