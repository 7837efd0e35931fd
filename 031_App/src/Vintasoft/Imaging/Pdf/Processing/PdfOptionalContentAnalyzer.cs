using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Processing;
using Vintasoft.Imaging.Processing.Analyzers;

namespace Vintasoft.Imaging.Pdf.Processing
{
    /// <summary>
    /// Returns the optional content properties of the document catalog (none if the catalog has none).
    /// </summary>
    public class PdfOptionalContentAnalyzer : Analyzer<PdfDocumentCatalog, PdfOptionalContentProperties>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfOptionalContentAnalyzer"/> class.
        /// </summary>
        public PdfOptionalContentAnalyzer()
            : base("Optional content properties")
        {
        }

        /// <summary>
        /// Returns the optional content properties, or <b>null</b> if the catalog has none.
        /// </summary>
        public override ProcessingResult Execute(PdfDocumentCatalog target, ProcessingState processingState)
        {
            PdfBasicObject ocProperties = target.GetDictionary()["OCProperties"];
            if (!(PdfBasicObject.Extract(ocProperties) is PdfDictionary))
                return null;
            return new AnalyzerResult<PdfOptionalContentProperties>(this, target,
                new PdfOptionalContentProperties(target.Document, ocProperties));
        }
    }
}
