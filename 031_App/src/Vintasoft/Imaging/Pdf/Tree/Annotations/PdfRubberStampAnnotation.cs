using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree.Annotations
{
    /// <summary>
    /// A rubber stamp annotation (subtype Stamp, PDF 32000-1, 12.5.6).
    /// </summary>
    public partial class PdfRubberStampAnnotation : PdfMarkupAnnotation
    {

        /// <summary>
        /// Initializes a new rubber stamp annotation on a page.
        /// </summary>
        /// <param name="page">The page of the annotation.</param>
        public PdfRubberStampAnnotation(PdfPage page)
            : base(page, "Stamp")
        {
        }

        internal PdfRubberStampAnnotation(PdfDocument document, PdfBasicObject basicObject)
            : base(document, basicObject)
        {
        }

    }
}
