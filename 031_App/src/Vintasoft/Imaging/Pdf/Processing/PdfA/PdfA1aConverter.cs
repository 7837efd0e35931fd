using System.Reflection;

namespace Vintasoft.Imaging.Pdf.Processing.PdfA
{
    /// <summary>
    /// Converts PDF document to PDF/A-1a format (ISO 19005-1, level A): the conversion of
    /// <see cref="PdfA1bConverter"/>, for a document that already has a logical structure and Unicode mappings of its fonts.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class PdfA1aConverter : PdfA1bConverter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfA1aConverter"/> class.
        /// </summary>
        public PdfA1aConverter()
            : base("PDF/A-1a Converter", "Converts PDF document to PDF/A-1a format.")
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
