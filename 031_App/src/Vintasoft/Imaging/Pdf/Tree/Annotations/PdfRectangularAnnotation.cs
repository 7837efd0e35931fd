using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree.Annotations
{
    /// <summary>
    /// A square or circle annotation (PDF 32000-1, 12.5.6.8): a shape drawn in the annotation
    /// rectangle.
    /// </summary>
    public partial class PdfRectangularAnnotation : PdfSimpleAnnotation
    {

        internal PdfRectangularAnnotation(PdfDocument document, PdfBasicObject basicObject)
            : base(document, basicObject)
        {
        }

        internal PdfRectangularAnnotation(PdfPage page, string subtype)
            : base(page, subtype)
        {
        }

    }
}
