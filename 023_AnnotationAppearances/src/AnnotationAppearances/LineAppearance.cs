/*
 * Draws a single line annotation from StartPoint to EndPoint on a PDF line annotation's
 * appearance. Both points are shifted by the appearance box origin. The pen takes the annotation's
 * color and border width, plus the dash, join and miter settings from the appearance object, and
 * StartCap and EndCap are applied when they are set.
 */
using System.Drawing;
using Vintasoft.Imaging.Annotation;
using Vintasoft.Imaging.Pdf.Drawing;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Pdf.Tree.Annotations;

namespace AnnotationAppearances
{
	/// <summary>
	/// Renders the line annotation to the PDF document page.
	/// </summary>
    internal partial class LineAppearance : AnnotationWrapper
    {

        #region Fields

        /// <summary>
        /// Typed view of the base annotation, kept for line-specific access.
        /// </summary>
        PdfLineAnnotation _lineAnnotation;
        PdfLineCap _lineEndCapStyle;
        PdfLineCap _lineStartCapStyle;

        #endregion

        #region Constructors

        /// <overloads>Initializes a new instance of the <see cref="LineAppearance"/> class.</overloads>
        /// <summary>
        /// Initializes a new instance of the <see cref="LineAppearance"/> class.
        /// </summary>
        /// <param name="annotationData">The source annotation data.</param>
        /// <param name="page">The PDF page to which annotation belongs to.</param>
        internal LineAppearance(LineAnnotationData annotationData, PdfPage page)
            : base(annotationData, new PdfLineAnnotation(page))
        {
            // The base was given a new PdfLineAnnotation, so this cast yields a typed reference to
            // it.
            _lineAnnotation = this.Annotation as PdfLineAnnotation;
        }

        #endregion

        #region Methods

        protected override void RenderPdfAppearance(PdfGraphics graphics)
        {
            PdfPen outlinePen = null;


            float borderSize =
                (this.AppearanceObject != null) ? AppearanceObject.Width : 0;


            PointF startPoint = this.StartPoint;
            // Subtracting the appearance origin makes the points relative to the box: start (120,
            // 80) with origin (100, 50) becomes (20, 30).
            PointF startPointTransformed = new PointF(startPoint.X - this.AppearanceObject.X,
            StartPoint.Y - this.AppearanceObject.Y);

            PointF endPoint = this.EndPoint;
            PointF endPointTransformed = new PointF(endPoint.X - this.AppearanceObject.X,
            EndPoint.Y - this.AppearanceObject.Y);

            if (AppearanceObject != null)
            {
                // The pen width comes from BorderStyle, while the other stroke settings come from
                // the appearance object.
                outlinePen = new PdfPen(Annotation.Color, Annotation.BorderStyle.Width);
                outlinePen.DashPattern = this.AppearanceObject.DashPattern;
                outlinePen.DashOffset = this.AppearanceObject.DashOffset;
                outlinePen.LineJoinStyle = this.AppearanceObject.LineJoinStyle;
                outlinePen.MiterLimit = this.AppearanceObject.MiterLimit;
            }

            // Caps are overridden only when they are set; otherwise the pen keeps its own default
            // ends.
            if (StartCap != null)

                outlinePen.StartCap = StartCap;

            if (EndCap != null)

                outlinePen.EndCap = EndCap;


            graphics.DrawLine(outlinePen, startPointTransformed,
                endPointTransformed);


        }

        #endregion

    }
}
