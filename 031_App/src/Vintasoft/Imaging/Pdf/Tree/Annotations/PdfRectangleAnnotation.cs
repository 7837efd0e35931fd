using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree.Annotations
{
    /// <summary>
    /// A square annotation (subtype Square, PDF 32000-1, 12.5.6).
    /// </summary>
    public partial class PdfRectangleAnnotation : PdfRectangularAnnotation
    {

        /// <summary>
        /// Initializes a new square annotation on a page.
        /// </summary>
        /// <param name="page">The page of the annotation.</param>
        public PdfRectangleAnnotation(PdfPage page)
            : base(page, "Square")
        {
        }

        internal PdfRectangleAnnotation(PdfDocument document, PdfBasicObject basicObject)
            : base(document, basicObject)
        {
        }

    }
}
