using System.Reflection;

namespace Vintasoft.Imaging.Pdf.Processing.PdfA
{
    /// <summary>
    /// Converts PDF document to PDF/A-2u format (ISO 19005-2, conformance level U): the conversion of
    /// <see cref="PdfA2bConverter"/>, for a document whose fonts have Unicode mappings.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class PdfA2uConverter : PdfA2bConverter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfA2uConverter"/> class.
        /// </summary>
        public PdfA2uConverter()
            : base("PDF/A-2u Converter", "Converts PDF document to PDF/A-2u format.")
        {
        }

        /// <summary>
        /// Gets the conformance level of PDF/A standard.
        /// </summary>
        internal override string PdfAConformanceLevel
        {
            get
            {
                return "U";
            }
        }
    }
}
