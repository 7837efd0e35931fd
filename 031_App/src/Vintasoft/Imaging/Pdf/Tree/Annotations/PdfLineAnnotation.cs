using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree.Annotations
{
    /// <summary>
    /// A line annotation (subtype Line, PDF 32000-1, 12.5.6).
    /// </summary>
    public partial class PdfLineAnnotation : PdfSimpleAnnotation
    {

        /// <summary>
        /// Initializes a new line annotation on a page.
        /// </summary>
        /// <param name="page">The page of the annotation.</param>
        public PdfLineAnnotation(PdfPage page)
            : base(page, "Line")
        {
        }

        internal PdfLineAnnotation(PdfDocument document, PdfBasicObject basicObject)
            : base(document, basicObject)
        {
        }

    }
}
