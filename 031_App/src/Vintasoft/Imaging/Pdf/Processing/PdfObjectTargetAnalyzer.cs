using Vintasoft.Imaging.Processing;
using Vintasoft.Imaging.Processing.Analyzers;

namespace Vintasoft.Imaging.Pdf.Processing
{
    /// <summary>
    /// Returns the objects of a PDF document as one <see cref="PdfObjectTarget"/>.
    /// </summary>
    public class PdfObjectTargetAnalyzer : Analyzer<PdfDocument, PdfObjectTarget>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfObjectTargetAnalyzer"/> class.
        /// </summary>
        public PdfObjectTargetAnalyzer()
            : base("PDF objects")
        {
        }

        /// <summary>
        /// Returns the objects of the document.
        /// </summary>
        public override ProcessingResult Execute(PdfDocument target, ProcessingState processingState)
        {
            return new AnalyzerResult<PdfObjectTarget>(this, target, new PdfObjectTarget(target));
        }
    }
}
