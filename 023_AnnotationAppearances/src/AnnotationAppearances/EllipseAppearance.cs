using System.Drawing;

using Vintasoft.Imaging.Annotation;
using Vintasoft.Imaging.Pdf.Drawing;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Pdf.Tree.Annotations;

namespace AnnotationAppearances
{
	/// <summary>
	/// Renders the ellipse annotation to the PDF document page.
	/// </summary>
    internal class EllipseAppearance : SimpleAnnotationWrapper
    {

        #region Constructors

        /// <overloads>Initializes a new instance of the <see cref="EllipseAppearance"/> class.</overloads>
        /// <summary>
        /// Initializes a new instance of the <see cref="EllipseAppearance"/> class.
        /// </summary>
        /// <param name="annotationData">Source annotation data.</param>
        /// <param name="page">The PDF page to which annotation belongs to.</param>
        internal EllipseAppearance(EllipseAnnotationData annotationData, PdfPage page)
            : base(annotationData, new PdfCircleAnnotation(page))
        {
        }

        #endregion


        #region Methods

        protected override void RenderPdfAppearance(PdfGraphics graphics)
        {
            // The pen carries the annotation color and border style, and the brush carries the
            // fill color; both use the normal blend mode.
            PdfPen borderPen = DrawingHelper.GetPdfPen(Annotation.Color,
                Annotation.BorderStyle, GraphicsStateBlendMode.Normal);
            PdfBrush borderBrush = new PdfBrush(GetFillBrushColor(), GraphicsStateBlendMode.Normal);
            // The ellipse fills the whole appearance box, whose origin is the appearance's local
            // zero point.
            graphics.FillAndDrawEllipse(borderPen, borderBrush, new RectangleF(PointF.Empty, this.AppearanceObject.Size));
        }

        #endregion

    }
}
