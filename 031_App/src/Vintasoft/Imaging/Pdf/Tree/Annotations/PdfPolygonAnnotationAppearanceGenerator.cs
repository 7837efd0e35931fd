using Vintasoft.Imaging.Pdf.Drawing;
using App.Text;

namespace Vintasoft.Imaging.Pdf.Tree.Annotations
{
    /// <summary>
    /// Generates appearance of polygon annotation
    /// (<see cref="Tree.Annotations.PdfPolygonAnnotation">PDF polygon annotation</see>).
    /// </summary>
    public class PdfPolygonAnnotationAppearanceGenerator : PdfPolygonalAnnotationAppearanceGenerator
    {

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfPolygonAnnotationAppearanceGenerator" /> class.
        /// </summary>
        public PdfPolygonAnnotationAppearanceGenerator()
        {
        }

        #endregion



        #region Methods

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
            // The base rectangle allows for the border width; the border effect may need extra
            // room on top of that.
            System.Drawing.RectangleF rectangle = base.CalculateAnnotationRectangle(annotation, annotationReferencePoints);

            if (PdfAnnotationBorderStyleGenerator.AreBorderEffectsSupported(annotation))
            {
                float borderWidth = PdfAnnotationBorderStyleGenerator.GetBorderEffectWidth(annotation);

                // Inflate adds the width on every side; for example, width 3 turns a 100x50
                // rectangle into 106x56.
                rectangle.Inflate(borderWidth, borderWidth);
            }
            return rectangle;
        }

        #endregion
        #region PUBLIC

        /// <summary>
        /// When overridden in derived class returns the padding of clip area that must be applied to the annotation bounding box.
        /// </summary>
        /// <param name="annotation">Annotation.</param>
        /// <returns>
        /// The <see cref="PaddingF" /> structure that represents the padding that must be applied to the annotation bounding box.
        /// </returns>
        public override PaddingF GetRequiredPadding(Tree.Annotations.PdfAnnotation annotation)
        {
            // Padding is added only for a cloudy border effect on a polygon; other cases fall back
            // to the base padding.
            if (annotation is Tree.Annotations.PdfPolygonAnnotation)
            {
                Tree.Annotations.PdfPolygonAnnotation polygonAnnotation = (Tree.Annotations.PdfPolygonAnnotation)annotation;
                if (polygonAnnotation.BorderEffect == PdfAnnotationBorderEffectType.Cloudy)
                {
                    float indent = PdfAnnotationBorderStyleGenerator.GetBorderEffectWidth(annotation);
                    return new PaddingF(indent);
                }
            }
            return base.GetRequiredPadding(annotation);
        }

        /// <summary>
        /// Determines whether appearance of specified annotation can be set by this generator.
        /// </summary>
        /// <param name="annotation">Annotation.</param>
        /// <returns>
        /// <b>true</b> if appearance of specified annotation can be set by this generator; otherwise, <b>false</b>.
        /// </returns>
        public override bool CanSetAppearance(Tree.Annotations.PdfAnnotation annotation)
        {
            return annotation is Tree.Annotations.PdfPolygonAnnotation;
        }

        /// <summary>
        /// When overridden in a derived class, creates new copy of this <see cref="Tree.Annotations.PdfAnnotationAppearanceGenerator" /> object.
        /// </summary>
        /// <returns>
        /// A new copy of this <see cref="Tree.Annotations.PdfAnnotationAppearanceGenerator" /> object.
        /// </returns>
        public override Tree.Annotations.PdfAnnotationAppearanceGenerator Clone()
        {
            PdfPolygonAnnotationAppearanceGenerator generator = new PdfPolygonAnnotationAppearanceGenerator();
            CopyTo(generator);
            return generator;
        }

        #endregion
        #region PROTECTED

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
            // When border effects apply, that path draws both fill and outline.
            if (PdfAnnotationBorderStyleGenerator.AreBorderEffectsSupported(annotation))
            {
                PdfAnnotationBorderStyleGenerator.DrawBorderEffect(annotation, graphics, pen, interiorColor, points);
            }
            else
            {
                // A single point gives nothing to draw, and a fill needs at least three points.
                if (points.Length > 1)
                {
                    // fill polygon
                    if ((points.Length > 2) && (!interiorColor.IsEmpty))
                        graphics.FillPolygon(new PdfBrush(interiorColor), points);

                    // draw polygon
                    graphics.DrawPolygon(pen, points);
                }
            }
        }

        #endregion

        #endregion

    }
}
