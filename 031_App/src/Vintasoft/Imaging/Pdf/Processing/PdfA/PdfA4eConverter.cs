using System.Reflection;

namespace Vintasoft.Imaging.Pdf.Processing.PdfA
{
    /// <summary>
    /// Converts PDF document to PDF/A-4e format (ISO 19005-4, conformance level E).
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class PdfA4eConverter : PdfA4Converter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfA4eConverter"/> class.
        /// </summary>
        public PdfA4eConverter()
            : base("PDF/A-4e Converter", "Converts PDF document to PDF/A-4e format.")
        {
        }

        /// <summary>
        /// Gets the conformance level of PDF/A standard.
        /// </summary>
        internal override string PdfAConformanceLevel
        {
            get
            {
                return "E";
            }
        }
    }
}
