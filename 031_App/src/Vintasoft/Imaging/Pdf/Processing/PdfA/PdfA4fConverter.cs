using System.Reflection;

namespace Vintasoft.Imaging.Pdf.Processing.PdfA
{
    /// <summary>
    /// Converts PDF document to PDF/A-4f format (ISO 19005-4, conformance level F).
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class PdfA4fConverter : PdfA4Converter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfA4fConverter"/> class.
        /// </summary>
        public PdfA4fConverter()
            : base("PDF/A-4f Converter", "Converts PDF document to PDF/A-4f format.")
        {
        }

        /// <summary>
        /// Gets the conformance level of PDF/A standard.
        /// </summary>
        internal override string PdfAConformanceLevel
        {
            get
            {
                return "F";
            }
        }
    }
}
