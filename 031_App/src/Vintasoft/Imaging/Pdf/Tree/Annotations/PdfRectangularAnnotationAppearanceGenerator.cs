using System.Drawing;

using Vintasoft.Imaging.Pdf.Drawing;

namespace Vintasoft.Imaging.Pdf.Tree.Annotations
{
    /// <summary>
    /// Generates the appearance of a square annotation (and, through subclasses, of the other
    /// shapes drawn in the annotation rectangle).
    /// </summary>
    public class PdfRectangularAnnotationAppearanceGenerator : PdfAnnotationAppearanceGenerator
    {

        #region Methods

        /// <summary>
        /// Determines whether appearance of specified annotation can be set by this generator.
        /// </summary>
        public override bool CanSetAppearance(PdfAnnotation annotation)
        {
            return annotation is PdfRectangularAnnotation;
        }

        /// <summary>
        /// Generates the appearance: the shape fills the annotation rectangle, less half the border
        /// width (and the reach of a border effect) on each side.
        /// </summary>
        public override void SetAppearance(PdfAnnotation annotation)
        {
            base.SetAppearance(annotation);
            PdfRectangularAnnotation rectangular = (PdfRectangularAnnotation)annotation;
            PdfPen pen = new PdfPen(rectangular.GetAppropriatePenColorForActiveForm(annotation.Color));
            SetBorderStyle(pen, annotation);
            RectangleF annotationRect = annotation.Rectangle;
            RectangleF rect = new RectangleF(0, 0, annotationRect.Width, annotationRect.Height);
            float indent = PdfAnnotationBorderStyleGenerator.AreBorderEffectsSupported(annotation)
                ? PdfAnnotationBorderStyleGenerator.GetBorderEffectWidth(annotation)
                : pen.Width / 2;
            rect.Inflate(-indent, -indent);
            DrawAppearance(rectangular, pen, rectangular.GetAppropriatePenColorForActiveForm(rectangular.InteriorColor), rect);
        }

        /// <summary>
        /// Creates a copy of this generator.
        /// </summary>
        public override PdfAnnotationAppearanceGenerator Clone()
        {
            PdfRectangularAnnotationAppearanceGenerator generator = new PdfRectangularAnnotationAppearanceGenerator();
            CopyTo(generator);
            return generator;
        }

        /// <summary>
        /// Calculates the rectangle of an annotation, widened by the reach of its border effect.
        /// </summary>
        protected override RectangleF CalculateAnnotationRectangle(PdfAnnotation annotation, PointF[] annotationReferencePoints)
        {
            RectangleF rectangle = base.CalculateAnnotationRectangle(annotation, annotationReferencePoints);
            if (PdfAnnotationBorderStyleGenerator.AreBorderEffectsSupported(annotation))
            {
                float borderWidth = PdfAnnotationBorderStyleGenerator.GetBorderEffectWidth(annotation);
                rectangle.Inflate(borderWidth, borderWidth);
            }
            return rectangle;
        }

        /// <summary>
        /// Draws the shape (here a rectangle) into the normal appearance.
        /// </summary>
        /// <param name="annotation">The annotation.</param>
        /// <param name="pen">The pen.</param>
        /// <param name="backgroundColor">Color of the interior (empty: not filled).</param>
        /// <param name="rect">The rectangle of the shape in the appearance.</param>
        protected virtual void DrawAppearance(PdfRectangularAnnotation annotation, PdfPen pen, Color backgroundColor, RectangleF rect)
        {
            using (PdfGraphics graphics = annotation.CreateNormalAppearanceGraphics())
            {
                if (PdfAnnotationBorderStyleGenerator.AreBorderEffectsSupported(annotation))
                {
                    PdfAnnotationBorderStyleGenerator.DrawBorderEffect(annotation, graphics, pen, backgroundColor, rect);
                }
                else
                {
                    if (!backgroundColor.IsEmpty)
                        graphics.FillRectangle(new PdfBrush(backgroundColor), rect);
                    if (!pen.Color.IsEmpty)
                        graphics.DrawRectangle(pen, rect);
                }
            }
        }

        #endregion

    }
}
