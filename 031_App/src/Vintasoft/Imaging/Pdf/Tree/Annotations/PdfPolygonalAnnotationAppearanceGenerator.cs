using System;
using System.Linq;

using Vintasoft.Imaging.Pdf.Drawing;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Pdf.Tree.Annotations;
using App.Text;

namespace Vintasoft.Imaging.Pdf.Tree.Annotations
{
    /// <summary>
    /// Generates appearance of polygonal annotation
    /// (<see cref="Tree.Annotations.PdfPolygonalAnnotation">PDF polygonal annotation</see>).
    /// </summary>
    public class PdfPolygonalAnnotationAppearanceGenerator : Tree.Annotations.PdfAnnotationAppearanceGenerator
    {

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfPolygonalAnnotationAppearanceGenerator" /> class.
        /// </summary>
        protected PdfPolygonalAnnotationAppearanceGenerator()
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
            // Polygonal vertices have no line endings here, so only the border width widens the
            // rectangle around the reference points.
            return CalculateRectangleBasedOnLineEndingStyle(
                annotation.BorderWidth,
                PdfAnnotationLineEndingStyle.None,
                PdfAnnotationLineEndingStyle.None,
                annotationReferencePoints);
        }

        #endregion




        #region PUBLIC
        
        /// <summary>
        /// When overridden in a derived class, generates appearance for specified annotation.
        /// </summary>
        /// <param name="annotation">Annotation for which generate appearance.</param>
        /// <exception cref="System.ArgumentNullException"><paramref name="annotation"/> is null.</exception>
        public override void SetAppearance(Tree.Annotations.PdfAnnotation annotation)
        {
            // The base call runs first so that the annotation rectangle read below is already up
            // to date.
            base.SetAppearance(annotation);

            PdfPolygonalAnnotation _annotation = (PdfPolygonalAnnotation)annotation;
            // Points returns a new array built from the PDF array each time, so translating it
            // below does not alter the stored vertices.
            System.Drawing.PointF[] vertices = _annotation.Points;
            // Without vertices nothing is drawn and the appearance stays as the base call left it.
            if (vertices != null)
            {
                // The rectangle origin is used to move the vertices from page space into
                // appearance space, so it must be read before drawing.
                System.Drawing.RectangleF rect = annotation.Rectangle;

                // get the pen, which describes the border characteristics of annotation
                PdfPen pen = new PdfPen(annotation.Color);
                // set the pen dash pattern according to annotation border style
                SetBorderStyle(pen, annotation);

                // get the color, which is used to fill the interior of annotation
                System.Drawing.Color fillColor = _annotation.InteriorColor;

                // get appropriate pen
                pen.Color = _annotation.GetAppropriatePenColorForActiveForm(pen.Color);

                // get appropriate brush
                fillColor = _annotation.GetAppropriatePenColorForActiveForm(fillColor);

                // store the annotation (polygon) points,
                // transforming them from default user space to annotation rectangle coordinate system
                GeometryHelper.TranslatePoints(vertices, -rect.X, -rect.Y);

                // get the graphics for annotation appearance
                using (PdfGraphics graphics = annotation.CreateNormalAppearanceGraphics())
                {
                    // draw annotation appearance
                    DrawAppearance(
                        _annotation,
                        graphics,
                        pen,
                        fillColor,
                        vertices);
                }
            }
        }

        #endregion


        /// <summary>
        /// When overridden in a derived class, creates new copy of this
        /// <see cref="Tree.Annotations.PdfAnnotationAppearanceGenerator" /> object.
        /// </summary>
        /// <returns>
        /// A new copy of this <see cref="Tree.Annotations.PdfAnnotationAppearanceGenerator" /> object.
        /// </returns>
        public override Tree.Annotations.PdfAnnotationAppearanceGenerator Clone()
        {
            // This constructor is protected and reachable here, so Clone can return an instance of
            // the base class itself.
            PdfPolygonalAnnotationAppearanceGenerator generator = new PdfPolygonalAnnotationAppearanceGenerator();
            CopyTo(generator);
            return generator;
        }

        #endregion



        #region Methods

        #region PROTECTED

        /// <summary>
        /// Draws the appearance of annotation with specified parameters.
        /// </summary>
        /// <param name="annotation">The annotation.</param>
        /// <param name="graphics">Graphics.</param>
        /// <param name="pen">The pen.</param>
        /// <param name="interiorColor">Color of the interior.</param>
        /// <param name="points">The points.</param>
        protected virtual void DrawAppearance(PdfPolygonalAnnotation annotation, PdfGraphics graphics, PdfPen pen, System.Drawing.Color interiorColor, System.Drawing.PointF[] points)
        {
            
        }

        #endregion

        #endregion
    }
}
