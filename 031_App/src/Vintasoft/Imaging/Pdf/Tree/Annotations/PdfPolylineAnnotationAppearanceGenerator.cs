using Vintasoft.Imaging.Pdf.Drawing;

namespace Vintasoft.Imaging.Pdf.Tree.Annotations
{
    /// <summary>
    /// Generates appearance of polyline annotation
    ///  (<see cref="Tree.Annotations.PdfPolylineAnnotation">PDF polyline annotation</see>).
    /// </summary>
    public class PdfPolylineAnnotationAppearanceGenerator : PdfPolygonalAnnotationAppearanceGenerator
    {

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfPolylineAnnotationAppearanceGenerator" /> class.
        /// </summary>
        public PdfPolylineAnnotationAppearanceGenerator()
        {
        }

        #endregion



        #region Methods

        #region PUBLIC

        /// <summary>
        /// Determines whether appearance of specified annotation can be set by this generator.
        /// </summary>
        /// <param name="annotation">Annotation.</param>
        /// <returns>
        /// <b>true</b> if appearance of specified annotation can be set by this generator; otherwise, <b>false</b>.
        /// </returns>
        public override bool CanSetAppearance(Tree.Annotations.PdfAnnotation annotation)
        {
            // Only polyline annotations are accepted; a polygon annotation goes to its own
            // generator.
            return annotation is Tree.Annotations.PdfPolylineAnnotation;
        }

        /// <summary>
        /// When overridden in a derived class, creates new copy of this
        /// <see cref="Tree.Annotations.PdfAnnotationAppearanceGenerator" /> object.
        /// </summary>
        /// <returns>
        /// A new copy of this <see cref="Tree.Annotations.PdfAnnotationAppearanceGenerator" /> object.
        /// </returns>
        public override Tree.Annotations.PdfAnnotationAppearanceGenerator Clone()
        {
            PdfPolylineAnnotationAppearanceGenerator generator = new PdfPolylineAnnotationAppearanceGenerator();
            CopyTo(generator);
            return generator;
        }

        #endregion
        #region PROTECTED

        /// <summary>
        /// Calculates a rectangle of the specified annotation.
        /// </summary>
        /// <param name="annotation">Annotation, which rectangle must be calculated.</param>
        /// <param name="annotationReferencePoints">Annotation reference points,
        /// which will be used to calculate the rectangle of an annotation.</param>
        /// <returns>
        /// Rectangle of the specified annotation (in default user space units).
        /// </returns>
        protected override System.Drawing.RectangleF CalculateAnnotationRectangle(
            Tree.Annotations.PdfAnnotation annotation,
            System.Drawing.PointF[] annotationReferencePoints)
        {
            // The cast assumes CanSetAppearance was checked first; any other type throws
            // InvalidCastException.
            Tree.Annotations.PdfPolylineAnnotation annotationPolyLine =
                (Tree.Annotations.PdfPolylineAnnotation)annotation;

            // Both line-ending styles are passed so the rectangle grows enough to hold the drawn
            // arrowheads or other endings.
            return CalculateRectangleBasedOnLineEndingStyle(
                annotation.BorderWidth,
                annotationPolyLine.StartPointLineEndingStyle,
                annotationPolyLine.EndPointLineEndingStyle,
                annotationReferencePoints);
        }

        /// <summary>
        /// Draws the appearance of annotation with specified parameters.
        /// </summary>
        /// <param name="annotation">The annotation.</param>
        /// <param name="graphics">Graphics.</param>
        /// <param name="pen">The pen.</param>
        /// <param name="interiorColor">Color of the interior.</param>
        /// <param name="points">The points.</param>
        protected override void DrawAppearance(Tree.Annotations.PdfPolygonalAnnotation annotation, PdfGraphics graphics, PdfPen pen, System.Drawing.Color interiorColor, System.Drawing.PointF[] points)
        {
            // Fewer than two points cannot form a line, so nothing is drawn.
            if (points.Length > 1)
            {
                Tree.Annotations.PdfPolylineAnnotation polyLine =
                    (Tree.Annotations.PdfPolylineAnnotation)annotation;

                // A cap is set only for a real style, so the default pen caps stay for None.
                if (polyLine.StartPointLineEndingStyle != PdfAnnotationLineEndingStyle.None)
                {
                    pen.StartCap = CreateLineCap(pen.Width, polyLine.StartPointLineEndingStyle);
                }
                if (polyLine.EndPointLineEndingStyle != PdfAnnotationLineEndingStyle.None)
                {
                    pen.EndCap = CreateLineCap(pen.Width, polyLine.EndPointLineEndingStyle);
                }

                // A null brush leaves closed line endings unfilled; the interior color fills them
                // only when it is set.
                PdfBrush fillBrush = null;
                if (!polyLine.InteriorColor.IsEmpty)
                {
                    fillBrush = new PdfBrush(polyLine.GetAppropriatePenColorForActiveForm(polyLine.InteriorColor));
                }

                // The pen, which includes the caps just set, and the fill brush are passed
                // together so the endings are filled.
                graphics.DrawLines(pen, fillBrush, points);
            }
        }

        #endregion

        #endregion
    }
}
