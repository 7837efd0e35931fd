using System.Reflection;

namespace Vintasoft.Imaging.Pdf.Processing.PdfA
{
    /// <summary>
    /// Converts PDF document to PDF/A-2a format (ISO 19005-2, conformance level A): the conversion of
    /// <see cref="PdfA2bConverter"/>, for a document that already has a logical structure and Unicode mappings of its fonts.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class PdfA2aConverter : PdfA2bConverter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfA2aConverter"/> class.
        /// </summary>
        public PdfA2aConverter()
            : base("PDF/A-2a Converter", "Converts PDF document to PDF/A-2a format.")
        {
        }

        /// <summary>
        /// Gets the conformance level of PDF/A standard.
        /// </summary>
        internal override string PdfAConformanceLevel
        {
            get
            {
                return "A";
            }
        }
    }
}
