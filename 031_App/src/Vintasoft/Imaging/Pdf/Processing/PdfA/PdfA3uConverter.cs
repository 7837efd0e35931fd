using System.Reflection;

namespace Vintasoft.Imaging.Pdf.Processing.PdfA
{
    /// <summary>
    /// Converts PDF document to PDF/A-3u format (ISO 19005-3, conformance level U): the conversion of
    /// <see cref="PdfA3bConverter"/>, for a document whose fonts have Unicode mappings.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class PdfA3uConverter : PdfA3bConverter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfA3uConverter"/> class.
        /// </summary>
        public PdfA3uConverter()
            : base("PDF/A-3u Converter", "Converts PDF document to PDF/A-3u format.")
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
