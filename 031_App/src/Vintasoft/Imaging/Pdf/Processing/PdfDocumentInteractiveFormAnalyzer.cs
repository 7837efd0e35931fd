using Vintasoft.Imaging.Pdf.Tree.InteractiveForms;
using Vintasoft.Imaging.Processing;
using Vintasoft.Imaging.Processing.Analyzers;

namespace Vintasoft.Imaging.Pdf.Processing
{
    /// <summary>
    /// Returns the interactive form of a PDF document (none if the document has no form).
    /// </summary>
    public class PdfDocumentInteractiveFormAnalyzer : Analyzer<PdfDocument, PdfDocumentInteractiveForm>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfDocumentInteractiveFormAnalyzer"/> class.
        /// </summary>
        public PdfDocumentInteractiveFormAnalyzer()
            : base("Interactive form")
        {
        }

        /// <summary>
        /// Returns the interactive form, or <b>null</b> if the document has none.
        /// </summary>
        public override ProcessingResult Execute(PdfDocument target, ProcessingState processingState)
        {
            PdfDocumentInteractiveForm form = target.InteractiveForm;
            if (form == null)
                return null;
            return new AnalyzerResult<PdfDocumentInteractiveForm>(this, target, form);
        }
    }
}
