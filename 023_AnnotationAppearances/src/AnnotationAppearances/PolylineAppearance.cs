using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using Vintasoft.Imaging.Annotation;
using Vintasoft.Imaging.Pdf.Drawing;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Pdf.Tree.Annotations;

namespace AnnotationAppearances
{
	/// <summary>
	/// Renders the polyline annotation to the PDF document page.
	/// </summary>
    internal partial class PolylineAppearance : AnnotationWrapper
    {

        #region Fields

        PdfPolylineAnnotation _polylineAnnotation;
        PdfLineCap _lineEndCapStyle;
        PdfLineCap _lineStartCapStyle;
        bool _annotationSplined;

        #endregion

        #region Constructors

        /// <overloads>Initializes a new instance of the <see cref="PolylineAppearance"/> class.</overloads>
        /// <summary>
        /// Initializes a new instance of the <see cref="PolylineAppearance"/> class.
        /// </summary>
        /// <param name="annotationData">The source annotation data.</param>
        /// <param name="page">The PDF page to which annotation belongs to.</param>
        internal PolylineAppearance(LinesAnnotationData annotationData, PdfPage page)
            : base(annotationData, new PdfPolylineAnnotation(page))
        {
            _polylineAnnotation = (PdfPolylineAnnotation)Annotation;
        }

        #endregion



        #region Methods

        protected override void RenderPdfAppearance(PdfGraphics graphics)
        {
            // The points are copied so that moving them into appearance-local coordinates leaves
            // the annotation's own points unchanged.
            PointF[] polylinePoints = new PointF[LinePoints.Length];
            LinePoints.CopyTo(polylinePoints, 0);
            // Each point is shifted by minus the appearance origin, so drawing starts at the
            // top-left corner of the appearance box.
            GeometryHelper.OffsetPoints(polylinePoints, -this.AppearanceObject.X, -this.AppearanceObject.Y);

            PdfPen outlinePen = null;

            // The pen copies the dash, join and miter settings from the appearance object, so the
            // saved stroke matches the on-screen stroke.
            if (AppearanceObject != null)
            {
				outlinePen = new PdfPen(Annotation.Color, Annotation.BorderStyle.Width);
				outlinePen.DashPattern = this.AppearanceObject.DashPattern;
				outlinePen.DashOffset = this.AppearanceObject.DashOffset;
				outlinePen.LineJoinStyle = this.AppearanceObject.LineJoinStyle;
				outlinePen.MiterLimit = this.AppearanceObject.MiterLimit;
            }

            // The caps are set only when they are given; otherwise the pen's default caps remain.
            if (StartCap != null)

				outlinePen.StartCap = StartCap;

            if (EndCap != null)

				outlinePen.EndCap = EndCap;
            // draw the curve if the polyline must be splined
            if (Spline)
            {
                using (GraphicsPath path = new GraphicsPath())
                {
                    // The false argument leaves the curve open, so the last point is not joined
                    // back to the first.
                    DrawingHelper.AddCurve(path, polylinePoints, false);
                    graphics.DrawPath(outlinePen, path, false);
                }
            }
            else
                graphics.DrawLines(outlinePen, polylinePoints);

        }

        #endregion

    }
}
