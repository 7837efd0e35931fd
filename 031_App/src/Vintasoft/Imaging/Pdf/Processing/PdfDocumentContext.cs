using System.Collections.Generic;

using Vintasoft.Imaging.Pdf.Tree;

namespace Vintasoft.Imaging.Pdf.Processing
{
    /// <summary>
    /// The document a verification runs on and the XMP metadata read from it.
    /// </summary>
    public class PdfDocumentContext
    {
        PdfDocument document;
        List<PdfXmpMetadata> xmpMetadata = new List<PdfXmpMetadata>();

        public PdfDocumentContext(PdfDocument document)
        {
            this.document = document;
        }

        public PdfDocument Document { get { return document; } }

        /// <summary>
        /// Returns the XMP metadata read so far (the document metadata first).
        /// </summary>
        internal List<PdfXmpMetadata> GetXmpMetadata() { return xmpMetadata; }
    }
}
