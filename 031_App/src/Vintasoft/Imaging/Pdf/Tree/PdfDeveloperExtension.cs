using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree
{
    /// <summary>
    /// A developer extension of a PDF document: an entry of the Extensions dictionary of the
    /// document catalog (ISO 32000-1, 7.12).
    /// </summary>
    public class PdfDeveloperExtension : PdfTreeNodeBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfDeveloperExtension"/> class.
        /// </summary>
        /// <param name="document">The PDF document.</param>
        /// <param name="basicObject">The developer extensions dictionary, or a reference to it.</param>
        internal PdfDeveloperExtension(PdfDocument document, PdfBasicObject basicObject)
            : base(document, basicObject)
        {
        }
    }
}
