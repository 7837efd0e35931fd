using System.Reflection;

namespace Vintasoft.Imaging.Pdf.Processing.PdfA
{
    /// <summary>
    /// Converts PDF document to PDF/A-3a format (ISO 19005-3, conformance level A): the conversion of
    /// <see cref="PdfA3bConverter"/>, for a document that already has a logical structure and Unicode mappings of its fonts.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class PdfA3aConverter : PdfA3bConverter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfA3aConverter"/> class.
        /// </summary>
        public PdfA3aConverter()
            : base("PDF/A-3a Converter", "Converts PDF document to PDF/A-3a format.")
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
