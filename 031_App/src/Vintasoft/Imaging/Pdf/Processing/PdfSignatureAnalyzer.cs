using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Tree.DigitalSignatures;
using Vintasoft.Imaging.Pdf.Tree.InteractiveForms;
using Vintasoft.Imaging.Processing;
using Vintasoft.Imaging.Processing.Analyzers;

namespace Vintasoft.Imaging.Pdf.Processing
{
    /// <summary>
    /// Returns the signature information (the value) of a signature field (none if the field is not signed).
    /// </summary>
    public class PdfSignatureAnalyzer : Analyzer<PdfInteractiveFormSignatureField, PdfSignatureInformation>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfSignatureAnalyzer"/> class.
        /// </summary>
        public PdfSignatureAnalyzer()
            : base("Signature information")
        {
        }

        /// <summary>
        /// Returns the signature information, or <b>null</b> if the field has no value.
        /// </summary>
        public override ProcessingResult Execute(PdfInteractiveFormSignatureField target, ProcessingState processingState)
        {
            PdfBasicObject value = target.GetDictionary()["V"];
            if (!(PdfBasicObject.Extract(value) is PdfDictionary))
                return null;
            return new AnalyzerResult<PdfSignatureInformation>(this, target,
                new PdfSignatureInformation(target.Document, value));
        }
    }
}
