using Vintasoft.Imaging.Pdf.Processing.Analyzers;
using Vintasoft.Imaging.Processing;

namespace Vintasoft.Imaging.Pdf.Processing.PdfA
{
    /// <summary>
    /// Provides the verification of input PDF document conformance to the PDF/A-3b standard
    /// (ISO 19005-3): the PDF/A-2b verification with the identification part 3.
    /// </summary>
    public class PdfA3bVerifier : PdfA2bVerifier
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfA3bVerifier"/> class.
        /// </summary>
        public PdfA3bVerifier()
            : base("PDF/A-3b Verifier", "Verifies the PDF/A-3b conformance of PDF document.")
        {
        }

        /// <summary>
        /// Returns the trigger which verifies that the part of PDF/A identification is 3.
        /// </summary>
        protected override Trigger<PdfXmpMetadata> GetPdfAIdentificationSchemaPartTrigger()
        {
            return PdfTriggers.XmpMetadataPdfAIdentificationSchemaPartIsNot3;
        }
    }
}
