using System;
using System.Drawing;

using AnnotationSupport;


namespace Vintasoft.Imaging.Annotation.UI
{
    /// <summary>
    /// Represents a view-model for <see cref="EllipseAnnotationData"/>: the rectangle view, with its shadow, fill, border
    /// and hit test made by the ellipse inscribed in the annotation's rectangle.
    /// </summary>
    public class EllipseAnnotationView : RectangleAnnotationView
    {

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="EllipseAnnotationView"/> class.
        /// </summary>
        /// <param name="annotationData">The annotation data.</param>
        public EllipseAnnotationView(EllipseAnnotationData annotationData)
            : base(annotationData)
        {
        }

        #endregion



        #region Methods

        /// <summary>
        /// Returns a clone of this instance of the annotation view.
        /// </summary>
        public override object Clone()
        {
            return new EllipseAnnotationView((EllipseAnnotationData)Data.Clone());
        }

        /// <summary>
        /// Determines whether the point belongs to the annotation.
        /// </summary>
        /// <param name="point">A point in content space.</param>
        public override bool IsPointOnFigure(PointF point)
        {
            // the point is turned back by the rotation around the centre; shapes thinner than MinInteractiveSize are
            // tested at that size, as the rectangle view does
            PointF location = Location;
            PointF p = GeometryUtils.RotatePoint(point, location, -Data.Rotation);
            double a = Math.Max(Size.Width, MinInteractiveSize) / 2;
            double b = Math.Max(Size.Height, MinInteractiveSize) / 2;
            double x = (p.X - location.X) / a;
            double y = (p.Y - location.Y) / b;
            return x * x + y * y <= 1;
        }

        /// <summary>
        /// Draws the ellipse annotation in content space.
        /// </summary>
        /// <param name="g">The graphics.</param>
        /// <param name="drawingSurface">The drawing surface.</param>
        protected override void DrawInContentSpace(Graphics g, DrawingSurface drawingSurface)
        {
            SizeF size = Size;
            if (ShadowBrush != null)
                using (Brush brush = ObjectConverter.CreateDrawingBrush(ShadowBrush))
                    if (brush != null)
                        g.FillEllipse(brush, -size.Width / 2 + ShadowOffset.X, -size.Height / 2 + ShadowOffset.Y, size.Width, size.Height);

            // the fill keeps out from under the border, and the border stays inside the bounds
            float borderWidth = Border ? Outline.Width : 0;
            if (FillBrush != null)
                using (Brush brush = ObjectConverter.CreateDrawingBrush(FillBrush))
                    if (brush != null)
                        g.FillEllipse(brush, -size.Width / 2 + borderWidth, -size.Height / 2 + borderWidth,
                            size.Width - borderWidth * 2, size.Height - borderWidth * 2);
            if (borderWidth > 0)
                using (Pen pen = ObjectConverter.CreateDrawingPen(Outline))
                    g.DrawEllipse(pen, -(size.Width - borderWidth) / 2, -(size.Height - borderWidth) / 2,
                        size.Width - borderWidth, size.Height - borderWidth);
        }

        #endregion

    }
}
