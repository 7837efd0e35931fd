using System;
using System.Drawing;

using Vintasoft.Imaging.Pdf.Drawing;

namespace Vintasoft.Imaging.Pdf.Tree.Annotations
{
    /// <summary>
    /// Base class of the generators that make the appearance (the normal appearance form) of an
    /// annotation from its properties.
    /// </summary>
    public class PdfAnnotationAppearanceGenerator
    {

        #region Methods

        #region PUBLIC

        /// <summary>
        /// Determines whether this generator can make the appearance of an annotation.
        /// </summary>
        public virtual bool CanSetAppearance(PdfAnnotation annotation)
        {
            return annotation != null;
        }

        /// <summary>
        /// Generates the appearance of an annotation; the subclasses draw it.
        /// </summary>
        /// <exception cref="ArgumentNullException"><paramref name="annotation"/> is null.</exception>
        /// <exception cref="ArgumentException">The generator cannot make the appearance of the annotation.</exception>
        public virtual void SetAppearance(PdfAnnotation annotation)
        {
            if (annotation == null)
                throw new ArgumentNullException("annotation");
            if (!CanSetAppearance(annotation))
                throw new ArgumentException("The generator cannot make the appearance of this annotation.", "annotation");
        }

        /// <summary>
        /// Calculates the rectangle of an annotation from its reference points and sets it to
        /// <see cref="PdfAnnotation.Rectangle"/>.
        /// </summary>
        public virtual void SetAnnotationRectangle(PdfAnnotation annotation, PointF[] annotationReferencePoints)
        {
            annotation.Rectangle = CalculateAnnotationRectangle(annotation, annotationReferencePoints);
        }

        /// <summary>
        /// Returns the padding of the clip area that must be applied to the annotation bounding box
        /// (none here).
        /// </summary>
        public virtual PaddingF GetRequiredPadding(PdfAnnotation annotation)
        {
            return PaddingF.Empty;
        }

        /// <summary>
        /// Creates a copy of this generator.
        /// </summary>
        public virtual PdfAnnotationAppearanceGenerator Clone()
        {
            PdfAnnotationAppearanceGenerator result = new PdfAnnotationAppearanceGenerator();
            CopyTo(result);
            return result;
        }

        #endregion



        #region PROTECTED

        /// <summary>
        /// Calculates the rectangle of an annotation: the box of its reference points widened by
        /// the border.
        /// </summary>
        protected virtual RectangleF CalculateAnnotationRectangle(PdfAnnotation annotation, PointF[] annotationReferencePoints)
        {
            return CalculateRectangleBasedOnLineEndingStyle(
                annotation.BorderWidth,
                PdfAnnotationLineEndingStyle.None,
                PdfAnnotationLineEndingStyle.None,
                annotationReferencePoints);
        }

        /// <summary>
        /// Returns the box of points widened by half the border width, and by the size of the
        /// line endings where the line has any.
        /// </summary>
        protected RectangleF CalculateRectangleBasedOnLineEndingStyle(
            float borderWidth,
            PdfAnnotationLineEndingStyle startLineEndingStyle,
            PdfAnnotationLineEndingStyle endLineEndingStyle,
            PointF[] points)
        {
            if (points == null || points.Length == 0)
                return RectangleF.Empty;
            float left = points[0].X, top = points[0].Y, right = left, bottom = top;
            foreach (PointF point in points)
            {
                left = Math.Min(left, point.X);
                top = Math.Min(top, point.Y);
                right = Math.Max(right, point.X);
                bottom = Math.Max(bottom, point.Y);
            }
            RectangleF result = RectangleF.FromLTRB(left, top, right, bottom);
            float indent = borderWidth / 2;
            if (startLineEndingStyle != PdfAnnotationLineEndingStyle.None || endLineEndingStyle != PdfAnnotationLineEndingStyle.None)
                indent += GetLineCapSize(borderWidth);
            result.Inflate(indent, indent);
            return result;
        }

        /// <summary>
        /// Creates the line cap that draws a line ending style with a pen of a width.
        /// </summary>
        protected PdfLineCap CreateLineCap(float width, PdfAnnotationLineEndingStyle style)
        {
            float size = GetLineCapSize(width);
            SizeF capSize = new SizeF(size, size);
            // the shapes are in cap space: x back along the line from the end point, y across it
            switch (style)
            {
                case PdfAnnotationLineEndingStyle.Square:
                    return new PdfLineCap(new PointF[] { new PointF(-0.5f, -0.5f), new PointF(0.5f, -0.5f), new PointF(0.5f, 0.5f), new PointF(-0.5f, 0.5f) }, true, capSize);
                case PdfAnnotationLineEndingStyle.Circle:
                    PointF[] circle = new PointF[16];
                    for (int i = 0; i < circle.Length; i++)
                    {
                        double angle = i * 2 * Math.PI / circle.Length;
                        circle[i] = new PointF((float)(0.5 * Math.Cos(angle)), (float)(0.5 * Math.Sin(angle)));
                    }
                    return new PdfLineCap(circle, true, capSize);
                case PdfAnnotationLineEndingStyle.Diamond:
                    return new PdfLineCap(new PointF[] { new PointF(-0.5f, 0), new PointF(0, -0.5f), new PointF(0.5f, 0), new PointF(0, 0.5f) }, true, capSize);
                case PdfAnnotationLineEndingStyle.OpenArrow:
                case PdfAnnotationLineEndingStyle.ClosedArrow:
                    return new PdfLineCap(new PointF[] { new PointF(1, -0.5f), new PointF(0, 0), new PointF(1, 0.5f) }, style == PdfAnnotationLineEndingStyle.ClosedArrow, capSize);
                case PdfAnnotationLineEndingStyle.ROpenArrow:
                case PdfAnnotationLineEndingStyle.RClosedArrow:
                    return new PdfLineCap(new PointF[] { new PointF(-1, -0.5f), new PointF(0, 0), new PointF(-1, 0.5f) }, style == PdfAnnotationLineEndingStyle.RClosedArrow, capSize);
                case PdfAnnotationLineEndingStyle.Butt:
                    return new PdfLineCap(new PointF[] { new PointF(0, -0.5f), new PointF(0, 0.5f) }, false, capSize);
                case PdfAnnotationLineEndingStyle.Slash:
                    // a slash 30 degrees off the perpendicular of the line
                    return new PdfLineCap(new PointF[] { new PointF(0.29f, -0.5f), new PointF(-0.29f, 0.5f) }, false, capSize);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Sets the width and dash pattern of a pen from the border of an annotation.
        /// </summary>
        protected void SetBorderStyle(PdfPen pen, PdfAnnotation annotation)
        {
            pen.Width = annotation.BorderWidth;
            PdfBorderStyle borderStyle = annotation.BorderStyle;
            if (borderStyle != null && borderStyle.Style == PdfAnnotationBorderStyleType.Dashed)
            {
                pen.DashPattern = borderStyle.DashPattern;
                pen.DashOffset = borderStyle.DashOffset;
            }
        }

        /// <summary>
        /// Copies the settings of this generator to another one (a generator has none of its own).
        /// </summary>
        protected void CopyTo(PdfAnnotationAppearanceGenerator target)
        {
        }

        #endregion



        #region PRIVATE

        /// <summary>
        /// Returns the size of a line ending for a line width: 4 widths, at least 4 points.
        /// </summary>
        static float GetLineCapSize(float width)
        {
            return Math.Max(4, 4 * width);
        }

        #endregion

        #endregion

    }
}
