using System.Reflection;

namespace Vintasoft.Imaging.Pdf.Processing.PdfA
{
    /// <summary>
    /// Converts PDF document to PDF/A-4 format (ISO 19005-4, PDF 2.0 based).
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class PdfA4Converter : PdfAConverter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfA4Converter"/> class.
        /// </summary>
        public PdfA4Converter()
            : this("PDF/A-4 Converter", "Converts PDF document to PDF/A-4 format.")
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfA4Converter"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="description">The description.</param>
        protected PdfA4Converter(string name, string description)
            : base(name, description)
        {
        }

        /// <summary>
        /// Gets the part of PDF/A standard.
        /// </summary>
        internal override int PdfAPart
        {
            get
            {
                return 4;
            }
        }

        /// <summary>
        /// Gets the conformance level of PDF/A standard (PDF/A-4 itself has none).
        /// </summary>
        internal override string PdfAConformanceLevel
        {
            get
            {
                return null;
            }
        }
    }
}
