namespace Vintasoft.Imaging.Pdf.Processing
{
    /// <summary>
    /// The objects contained in a PDF document, as one processing target.
    /// </summary>
    public class PdfObjectTarget
    {
        PdfDocument _document;

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfObjectTarget"/> class.
        /// </summary>
        /// <param name="document">The PDF document.</param>
        public PdfObjectTarget(PdfDocument document)
        {
            _document = document;
        }

        /// <summary>
        /// Gets the PDF document.
        /// </summary>
        public PdfDocument Document
        {
            get
            {
                return _document;
            }
        }
    }
}
