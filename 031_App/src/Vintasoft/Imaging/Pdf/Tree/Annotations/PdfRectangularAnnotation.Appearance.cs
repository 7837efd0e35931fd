namespace Vintasoft.Imaging.Pdf.Tree.Annotations
{
    public partial class PdfRectangleAnnotation
    {
        /// <summary>
        /// Creates the default appearance generator: a rectangle in the annotation rectangle.
        /// </summary>
        protected override PdfAnnotationAppearanceGenerator CreateDefaultAppearanceGenerator()
        {
            return new PdfRectangularAnnotationAppearanceGenerator();
        }
    }

    public partial class PdfCircleAnnotation
    {
        /// <summary>
        /// Creates the default appearance generator: an ellipse in the annotation rectangle.
        /// </summary>
        protected override PdfAnnotationAppearanceGenerator CreateDefaultAppearanceGenerator()
        {
            return new PdfCircleAnnotationAppearanceGenerator();
        }
    }
}
