using System;
using System.Drawing;
using System.Drawing.Drawing2D;

using Vintasoft.Imaging.Pdf.Drawing;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Pdf.Tree.Annotations;

namespace AnnotationAppearances
{
    /// <summary>
    /// Pens, curves and text measures for drawing annotation appearances.
    /// </summary>
    internal static class DrawingHelper
    {
        /// <summary>
        /// Creates the pen of a border (null when there is no border or it is 0 wide).
        /// </summary>
        internal static PdfPen CreatePdfPen(Color color, PdfBorderStyle border, GraphicsStateBlendMode blendMode)
        {
            if (border == null || border.Width == 0)
                return null;
            PdfPen pen = new PdfPen(color, border.Width);
            // a solid border reports the default dash array of a dashed one
            if (border.Style == PdfAnnotationBorderStyleType.Dashed)
                pen.DashPattern = border.DashPattern;
            pen.DashOffset = border.DashOffset;
            pen.LineJoinStyle = border.LineJoinStyle;
            pen.MiterLimit = border.MiterLimit;
            return pen;
        }

        /// <summary>
        /// Returns the pen of a border (null when there is no border or it is 0 wide).
        /// </summary>
        internal static PdfPen GetPdfPen(Color color, PdfBorderStyle border, GraphicsStateBlendMode blendMode)
        {
            return CreatePdfPen(color, border, blendMode);
        }

        /// <summary>
        /// Returns the pen of the border an appearance is drawn with.
        /// </summary>
        internal static PdfPen GetPdfPen(Color color, AppearanceObject appearance, GraphicsStateBlendMode blendMode)
        {
            PdfPen pen = new PdfPen(color, appearance.Width);
            pen.DashPattern = appearance.DashPattern;
            pen.DashOffset = appearance.DashOffset;
            pen.LineJoinStyle = appearance.LineJoinStyle;
            pen.MiterLimit = appearance.MiterLimit;
            return pen;
        }

        /// <summary>
        /// Adds a cardinal spline through the points to the path, closed or open.
        /// </summary>
        internal static void AddCurve(GraphicsPath path, PointF[] points, bool closed)
        {
            if (closed)
                path.AddClosedCurve(points);
            else
                path.AddCurve(points);
        }

        /// <summary>
        /// Returns the size of a text in a font, in PDF points.
        /// </summary>
        internal static SizeF GetTextPdfMeasure(Font font, string text)
        {
            using (Bitmap bitmap = new Bitmap(1, 1))
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                graphics.PageUnit = GraphicsUnit.Point;
                return graphics.MeasureString(text, font);
            }
        }

        /// <summary>
        /// Returns the size of the glyphs of a text in a font (the em size is the size of the font
        /// in points), without the space around them.
        /// </summary>
        internal static SizeF GetTextSizeWithoutSpaces(Font font, string text)
        {
            using (GraphicsPath path = new GraphicsPath())
            {
                path.AddString(text, font.FontFamily, (int)font.Style, font.SizeInPoints, PointF.Empty, StringFormat.GenericDefault);
                return path.GetBounds().Size;
            }
        }
    }
}
