using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree.Annotations
{
    /// <summary>
    /// A circle annotation (subtype Circle, PDF 32000-1, 12.5.6).
    /// </summary>
    public partial class PdfCircleAnnotation : PdfRectangularAnnotation
    {

        /// <summary>
        /// Initializes a new circle annotation on a page.
        /// </summary>
        /// <param name="page">The page of the annotation.</param>
        public PdfCircleAnnotation(PdfPage page)
            : base(page, "Circle")
        {
        }

        internal PdfCircleAnnotation(PdfDocument document, PdfBasicObject basicObject)
            : base(document, basicObject)
        {
        }

    }
}
