using System;

namespace Vintasoft.Imaging.Pdf.Content
{
    /// <summary>
    /// The graphics state a canvas is rendered from: the initial state of a content stream of the
    /// document (PDF 32000-1, 8.4.1).
    /// </summary>
    internal class PdfGraphicsState : IDisposable
    {
        PdfDocument _document;

        internal PdfGraphicsState(PdfDocument document)
        {
            _document = document;
        }

        /// <summary>
        /// Gets the document the state belongs to.
        /// </summary>
        internal PdfDocument Document
        {
            get { return _document; }
        }

        public void Dispose()
        {
        }
    }
}
