using System;
using System.Drawing;

using Vintasoft.Imaging.Annotation;

namespace Vintasoft.Imaging.Pdf.Drawing
{
    /// <summary>
    /// The standard line endings of image annotations.
    /// </summary>
    public partial class PdfLineCap
    {

        /// <summary>
        /// Whether the closed shape is filled with the pen colour.
        /// </summary>
        bool _isFilled;

        /// <summary>
        /// Gets a value indicating whether the closed shape is filled with the pen colour.
        /// </summary>
        internal bool IsFilled
        {
            get { return _isFilled; }
        }

        /// <summary>
        /// Creates the line cap of a standard line cap style (null for <see cref="LineCapStyles.None"/>).
        /// </summary>
        /// <param name="style">The line cap style.</param>
        /// <param name="size">The size of the cap in user space units.</param>
        public static PdfLineCap CreateStandardCap(LineCapStyles style, SizeF size)
        {
            PointF[] shape;
            bool isClosed = true;
            // the shapes are in cap space: x back along the line from the end point, y across it
            switch (style)
            {
                case LineCapStyles.Arrow:
                case LineCapStyles.ClosedArrow:
                case LineCapStyles.FilledArrow:
                    shape = new PointF[] { new PointF(1, -0.5f), new PointF(0, 0), new PointF(1, 0.5f) };
                    isClosed = style != LineCapStyles.Arrow;
                    break;
                case LineCapStyles.ReversedArrow:
                case LineCapStyles.ReversedClosedArrow:
                case LineCapStyles.ReversedFilledArrow:
                    shape = new PointF[] { new PointF(-1, -0.5f), new PointF(0, 0), new PointF(-1, 0.5f) };
                    isClosed = style != LineCapStyles.ReversedArrow;
                    break;
                case LineCapStyles.Ellipse:
                case LineCapStyles.FilledEllipse:
                    shape = new PointF[16];
                    for (int i = 0; i < shape.Length; i++)
                    {
                        double angle = i * 2 * Math.PI / shape.Length;
                        shape[i] = new PointF((float)(0.5 * Math.Cos(angle)), (float)(0.5 * Math.Sin(angle)));
                    }
                    break;
                case LineCapStyles.Rectangle:
                case LineCapStyles.FilledRectangle:
                    shape = new PointF[] { new PointF(-0.5f, -0.5f), new PointF(0.5f, -0.5f), new PointF(0.5f, 0.5f), new PointF(-0.5f, 0.5f) };
                    break;
                case LineCapStyles.Diamond:
                case LineCapStyles.FilledDiamond:
                    shape = new PointF[] { new PointF(-0.5f, 0), new PointF(0, -0.5f), new PointF(0.5f, 0), new PointF(0, 0.5f) };
                    break;
                case LineCapStyles.Butt:
                    shape = new PointF[] { new PointF(0, -0.5f), new PointF(0, 0.5f) };
                    isClosed = false;
                    break;
                case LineCapStyles.Slash:
                    // a slash 30 degrees off the perpendicular of the line
                    shape = new PointF[] { new PointF(0.29f, -0.5f), new PointF(-0.29f, 0.5f) };
                    isClosed = false;
                    break;
                default:
                    return null;
            }
            PdfLineCap cap = new PdfLineCap(shape, isClosed, size);
            cap._isFilled = style == LineCapStyles.FilledArrow || style == LineCapStyles.ReversedFilledArrow ||
                style == LineCapStyles.FilledEllipse || style == LineCapStyles.FilledRectangle || style == LineCapStyles.FilledDiamond;
            return cap;
        }

    }
}
