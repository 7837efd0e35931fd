/*
 * Draws a closed polygon annotation. The image-space points are copied, shifted by the appearance
 * origin, filled with the fill color and then outlined. When Spline is set, the points become a
 * closed curve path that is filled and stroked; otherwise the polygon is filled and drawn in one
 * call. The pen is built as for lines, from the annotation color and border width, the appearance
 * object's stroke settings and any caps.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

using Vintasoft.Imaging.Annotation;
using Vintasoft.Imaging.Pdf.Drawing;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Pdf.Tree.Annotations;

namespace AnnotationAppearances
{
	/// <summary>
	/// Renders the polygon annotation to the PDF page.
	/// </summary>
    internal partial class PolygonAppearance : SimpleAnnotationWrapper
    {

        #region Fields

        PdfPolygonAnnotation _polygonAnnotation;
        PdfLineCap _lineEndCapStyle;
        PdfLineCap _lineStartCapStyle;
        bool _annotationSplined;

        #endregion

        #region Constructors

        /// <overloads>Initializes a new instance of the <see cref="PolygonAppearance"/> class.</overloads>

        /// <summary>
        /// Initializes a new instance of the <see cref="PolygonAppearance"/> class.
        /// </summary>
        /// <param name="annotationData">The source annotation data.</param>
        /// <param name="page">The PDF page to which annotation belongs to.</param>
        internal PolygonAppearance(PolygonAnnotationData annotationData, PdfPage page)
            : base(annotationData, new PdfPolygonAnnotation(page))
        {
            // Direct cast of the PdfPolygonAnnotation that was passed to the base constructor.
            _polygonAnnotation = (PdfPolygonAnnotation)Annotation;
        }

        #endregion

        #region Methods

        protected override void RenderPdfAppearance(PdfGraphics graphics)
        {
            // The points are copied into a new array first, so OffsetPoints changes only the copy.
            PointF[] polygonPoints = new PointF[GetLinePointsInImageSpace().Length];
            GetLinePointsInImageSpace().CopyTo(polygonPoints, 0);

            // Example: point (150, 90) with appearance origin (100, 60) becomes (50, 30).
            GeometryHelper.OffsetPoints(polygonPoints, -this.AppearanceObject.X, -this.AppearanceObject.Y);
            PdfPen outlinePen = null;

            if (AppearanceObject != null)
            {
				outlinePen = new PdfPen(Annotation.Color, Annotation.BorderStyle.Width);
				outlinePen.DashPattern = this.AppearanceObject.DashPattern;
				outlinePen.DashOffset = this.AppearanceObject.DashOffset;
				outlinePen.LineJoinStyle = this.AppearanceObject.LineJoinStyle;
				outlinePen.MiterLimit = this.AppearanceObject.MiterLimit;
            }



            if (StartCap != null)

				outlinePen.StartCap = StartCap;

            if (EndCap != null)

				outlinePen.EndCap = EndCap;

            #region Drawing

            PdfBrush fillBrush = new PdfBrush(GetFillBrushColor());



            if (Spline)
            {
                // if the polygon is splined - then use curves
                using (GraphicsPath path = new GraphicsPath())
                {
                    // Passing true closes the curve, unlike the open curve the polyline rendering
                    // builds.
                    DrawingHelper.AddCurve(path, polygonPoints, true);
                    // The fill goes first so the outline is painted over it.
                    graphics.FillPath(fillBrush, path, false);
                    graphics.DrawPath(outlinePen, path, false);
                }
            }
            else
            {
                graphics.FillAndDrawPolygon(outlinePen, fillBrush, polygonPoints);
            }
            #endregion
        }

        #endregion

    }
}
