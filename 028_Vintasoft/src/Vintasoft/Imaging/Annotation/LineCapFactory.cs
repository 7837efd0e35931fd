using System.Drawing;
using System.Drawing.Drawing2D;

namespace Vintasoft.Imaging.Annotation
{
    /// <summary>
    /// Creates the GDI+ custom caps of the <see cref="LineCapStyles"/>.
    /// </summary>
    /// <remarks>
    /// Cap paths are in pen-width units; the line ends at (0, 0) and runs along the negative Y axis.
    /// </remarks>
    public static class LineCapFactory
    {

        /// <summary>
        /// Creates the custom cap of <paramref name="style"/>, <paramref name="width"/> by
        /// <paramref name="height"/> pen widths; null for <see cref="LineCapStyles.None"/>.
        /// </summary>
        public static CustomLineCap CreateLineCap(LineCapStyles style, float width, float height)
        {
            // Half the width puts the cap symmetric about the line; a width of 4 spans x from -2
            // to 2.
            float w = width / 2;
            GraphicsPath path = new GraphicsPath();
            bool fill = false;
            switch (style)
            {
                case LineCapStyles.None:
                    // No cap takes the path here, so it is disposed before returning null.
                    path.Dispose();
                    return null;
                case LineCapStyles.Arrow:
                    path.AddLines(new PointF[] { new PointF(-w, -height), new PointF(0, 0), new PointF(w, -height) });
                    break;
                case LineCapStyles.FilledArrow:
                    fill = true;
                    // A filled style shares the outline of its closed style; only the fill flag
                    // differs.
                    goto case LineCapStyles.ClosedArrow;
                case LineCapStyles.ClosedArrow:
                    path.AddPolygon(new PointF[] { new PointF(-w, -height), new PointF(0, 0), new PointF(w, -height) });
                    break;
                case LineCapStyles.ReversedArrow:
                    // The base sits at the line end and the tip points back along the line, height
                    // pen widths away.
                    path.AddLines(new PointF[] { new PointF(-w, 0), new PointF(0, -height), new PointF(w, 0) });
                    break;
                case LineCapStyles.ReversedFilledArrow:
                    fill = true;
                    goto case LineCapStyles.ReversedClosedArrow;
                case LineCapStyles.ReversedClosedArrow:
                    path.AddPolygon(new PointF[] { new PointF(-w, 0), new PointF(0, -height), new PointF(w, 0) });
                    break;
                case LineCapStyles.FilledEllipse:
                    fill = true;
                    goto case LineCapStyles.Ellipse;
                case LineCapStyles.Ellipse:
                    // The ellipse is centred on the line end; width 4 and height 6 span (-2, -3)
                    // to (2, 3).
                    path.AddEllipse(-w, -height / 2, width, height);
                    break;
                case LineCapStyles.FilledRectangle:
                    fill = true;
                    goto case LineCapStyles.Rectangle;
                case LineCapStyles.Rectangle:
                    path.AddRectangle(new RectangleF(-w, -height / 2, width, height));
                    break;
                case LineCapStyles.FilledDiamond:
                    fill = true;
                    goto case LineCapStyles.Diamond;
                case LineCapStyles.Diamond:
                    path.AddPolygon(new PointF[] { new PointF(0, -height / 2), new PointF(w, 0), new PointF(0, height / 2), new PointF(-w, 0) });
                    break;
                case LineCapStyles.Butt:
                    path.AddLine(-w, 0, w, 0);
                    break;
                case LineCapStyles.Slash:
                    // The slash crosses the line end diagonally, from (-w, height/2) to (w,
                    // -height/2).
                    path.AddLine(-w, height / 2, w, -height / 2);
                    break;
                default:
                    path.Dispose();
                    return null;
            }
            // A filled cap takes the path as its fill path, any other as its stroke path; the cap
            // is built before the path is disposed.
            CustomLineCap cap = fill ? new CustomLineCap(path, null) : new CustomLineCap(null, path);
            path.Dispose();
            return cap;
        }

    }
}
