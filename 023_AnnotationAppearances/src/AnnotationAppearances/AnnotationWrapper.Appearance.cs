using System;
using System.Drawing;

using Vintasoft.Imaging.Pdf.Drawing;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Pdf.Tree.Annotations;
using Vintasoft.Imaging.Annotation;
using Vintasoft.Imaging.Annotation.Pdf;

namespace AnnotationAppearances
{
    /// <summary>
    /// The rectangle, border and appearance of the wrapped PDF annotation.
    /// </summary>
    internal partial class AnnotationWrapper
    {
        #region Fields

        /// <summary>
        /// The rectangle of the annotation on the page, in PDF points.
        /// </summary>
        RectangleF rectangle;

        /// <summary>
        /// The border style of the annotation.
        /// </summary>
        PdfBorderStyle border;

        /// <summary>
        /// The rectangle and border the appearance is drawn with.
        /// </summary>
        AppearanceObject appearanceObject;

        #endregion


        #region Properties

        /// <summary>
        /// Gets or sets the rectangle of the annotation on the page, in PDF points (by default the
        /// bounds of the source annotation).
        /// </summary>
        internal RectangleF Rectangle
        {
            get
            {
                if (rectangle.IsEmpty)
                {
                    SizeF size = sourceAnn.Size;
                    PointF location = sourceAnn.Location;
                    rectangle = AnnotationConverter.ConvertRectangle(annotation.Page,
                        new RectangleF(location.X - size.Width / 2, location.Y - size.Height / 2, size.Width, size.Height));
                }
                return rectangle;
            }
            set { rectangle = value; }
        }

        /// <summary>
        /// Gets or sets the border style of the annotation (by default made from the outline of the source annotation).
        /// </summary>
        internal PdfBorderStyle Border
        {
            get { return border; }
            set { border = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the border is drawn.
        /// </summary>
        internal bool HasBorder
        {
            get { return hasBorder; }
            set { hasBorder = value; }
        }

        /// <summary>
        /// Gets the rectangle and border the appearance is drawn with.
        /// </summary>
        protected AppearanceObject AppearanceObject
        {
            get { return appearanceObject; }
        }

        /// <summary>
        /// Gets the fill colour of the source annotation.
        /// </summary>
        protected Color FillColor
        {
            get { return GetFillBrushColor(); }
        }

        #endregion


        #region Methods

        /// <summary>
        /// Returns the colour of the solid fill brush of the source annotation (empty without one).
        /// </summary>
        protected Color GetFillBrushColor()
        {
            AnnotationSolidBrush brush = sourceAnn.FillBrush as AnnotationSolidBrush;
            return brush != null ? brush.Color : Color.Empty;
        }

        /// <summary>
        /// Returns the outline points of the annotation (none by default).
        /// </summary>
        internal virtual PointF[] GetOutlinePoints()
        {
            return null;
        }

        /// <summary>
        /// Rotates points, given relative to the annotation rectangle, by the rotation of the source
        /// annotation about the centre of the rectangle.
        /// </summary>
        internal PointF[] RotatePoints(PointF[] points)
        {
            // the page space is y-up, the image space y-down: the rotation turns the other way
            double angle = -sourceAnn.Rotation * GeometryHelper.DegreesToRadians;
            float cos = (float)Math.Cos(angle);
            float sin = (float)Math.Sin(angle);
            PointF center = new PointF(Rectangle.Width / 2, Rectangle.Height / 2);
            PointF[] result = new PointF[points.Length];
            for (int i = 0; i < points.Length; i++)
            {
                float dx = points[i].X - center.X;
                float dy = points[i].Y - center.Y;
                result[i] = new PointF(center.X + dx * cos - dy * sin, center.Y + dx * sin + dy * cos);
            }
            return result;
        }

        /// <summary>
        /// Sets the rectangle, colour and border of the PDF annotation, draws its appearance and returns it.
        /// </summary>
        internal PdfAnnotation GetAnnotation()
        {
            annotation.Rectangle = Rectangle;
            if (sourceAnn.Outline != null)
            {
                annotation.Color = sourceAnn.Outline.Color;
                if (border == null)
                    border = AnnotationConverter.CreateBorderStyle(annotation.Page, sourceAnn.Outline);
            }
            if (border != null)
            {
                if (!hasBorder)
                    border.Width = 0;
                annotation.BorderStyle = border;
            }
            appearanceObject = new AppearanceObject(Rectangle, border);
            GetOutlinePoints();
            using (PdfGraphics graphics = annotation.CreateNormalAppearanceGraphics())
                RenderPdfAppearance(graphics);
            return annotation;
        }

        #endregion
    }

    /// <summary>
    /// The rectangle (in PDF points) and the border an appearance is drawn with.
    /// </summary>
    internal class AppearanceObject
    {
        internal AppearanceObject(RectangleF rectangle, PdfBorderStyle border)
        {
            X = rectangle.X;
            Y = rectangle.Y;
            Size = rectangle.Size;
            if (border != null)
            {
                Width = border.Width;
                // a solid border reports the default dash array of a dashed one
                if (border.Style == PdfAnnotationBorderStyleType.Dashed)
                    DashPattern = border.DashPattern;
                DashOffset = border.DashOffset;
                LineJoinStyle = border.LineJoinStyle;
                MiterLimit = border.MiterLimit;
            }
        }

        internal float X;
        internal float Y;
        internal SizeF Size;
        /// <summary>The width of the border.</summary>
        internal float Width;
        internal float[] DashPattern;
        internal float DashOffset;
        internal GraphicsStateLineJoinStyle LineJoinStyle;
        internal float MiterLimit;
    }
}
