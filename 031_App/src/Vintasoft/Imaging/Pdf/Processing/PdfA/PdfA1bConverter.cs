using System.Reflection;

namespace Vintasoft.Imaging.Pdf.Processing.PdfA
{
    /// <summary>
    /// Converts PDF document to PDF/A-1b format (ISO 19005-1, level B).
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class PdfA1bConverter : PdfAConverter
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfA1bConverter"/> class.
        /// </summary>
        public PdfA1bConverter()
            : base("PDF/A-1b Converter", "Converts PDF document to PDF/A-1b format.")
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfA1bConverter"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="description">The description.</param>
        protected PdfA1bConverter(string name, string description)
            : base(name, description)
        {
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the part of PDF/A standard.
        /// </summary>
        internal override int PdfAPart
        {
            get
            {
                return 1;
            }
        }

        #endregion
    }
}
